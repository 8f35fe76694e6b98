/*
 * Plain data holder pairing a frame name with a view model.
 */
namespace MELVELIX.ViewModel
{
    class FrameHolder
    {
        public string FrameName { get; set; }
        public BaseViewModel View { get; set; }
    }
}
