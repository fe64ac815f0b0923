/*
 * Declares an empty preview view model with only a parameterless constructor.
 */
namespace ScansTable.ViewModels
{
    class ScanPreviewViewModel
    {
        public ScanPreviewViewModel()
        {

        }
    }
}
