/*
 * An empty view model with only a parameterless constructor and no state.
 */
namespace DLCTextBuilder.ViewModel
{
    public class TextMetaDataVM
    {
        public TextMetaDataVM()
        {
            
        }
    }
}
