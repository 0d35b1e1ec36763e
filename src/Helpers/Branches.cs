/*
 * Enumerates seven named values, spelled exactly as the members read.
 */
namespace DLCTextBuilder.Helpers
{
    public enum Branches
    {
        dev, dev_temp, dev_ng, dev_ng_live, dev_gen9, dev_gen9_disc, japanese_ng
    }
}
