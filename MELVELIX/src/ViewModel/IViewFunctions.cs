namespace MELVELIX.ViewModel
{
    /// <summary>
    /// What a view model may ask of its view without knowing the controls: put the focus on the
    /// first input, and push pending input to the bound sources before saving.
    /// </summary>
    public abstract class IViewFunctions
    {
        public abstract void Focus();
        public abstract void Commit();
    }
}
