using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One cell of the disposition grid. The grid binds Content and ReadOnly; derived cells
    /// compute their text from the row and are read again when their Content change is raised.
    /// </summary>
    public class PlanningCell : BaseViewModel
    {
        public PlanningCell(PlanningRow row, string content, bool readOnly = false)
        {
            Row = row;
            _content = content;
            _readOnly = readOnly;
        }

        private string _content;
        private bool _readOnly;

        public PlanningRow Row { get; }

        public virtual string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged(() => Content);
            }
        }

        public virtual bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }
    }
}
