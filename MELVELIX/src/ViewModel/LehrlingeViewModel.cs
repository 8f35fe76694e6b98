using System;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Scheduling;
using MELVELIX.Utilities;
using Telerik.Windows.Data;
using MELVELIX.Service;
using BDEModel;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// View model for the apprentice screen. It keeps a row collection, a 180-day span and a short
    /// lock released by a timer.
    /// </summary>
    public class LehrlingeViewModel : BaseViewModel
    {
        #region Properties
        public RadGridView Grid;

        private ObservableCollectionExt<LehrlingRow> _data;
        int _anzahl_tage = 180;

        bool _gridLoaded = false;
        bool _locked = false;
        /// <summary>
        /// After 100 ms the timer clears _locked and then stops, so every start of the timer gives
        /// a single release.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer(100);
        #endregion
        #region Constructor

        public LehrlingeViewModel()
        {
            _timer.Elapsed += unlock;
            _data = new ObservableCollectionExt<LehrlingRow>();
        }

        #endregion

        #region Public Methods
        public void Update()
        {
            // The page hands its grid over when it is shown and calls Update then.
            if (Grid == null) return;

            var heute = DateTime.Now.Date;
            var bis = heute.AddDays(_anzahl_tage);

            // Apprentices are the staff whose wage group is named "Lehrling" or "Lernender", as
            // PersonalViewModel finds them, registered within the shown days.
            var lehrlinge = TableLohngruppe.Lohngruppe.Where(o => (o.lohngruppe_name.Contains("Lehrling") || o.lohngruppe_name.Contains("Lernender")) && o.lohngruppe_aktiv).Select(o => o.lohngruppe_id).ToList();
            var perIds = DBService.BDE.perreg.Where(p => p.perreg_von <= bis && (p.perreg_bis == null || p.perreg_bis >= heute)).ToList()
                .Where(p => p.lohngruppe_id.HasValue && lehrlinge.Contains(p.lohngruppe_id.Value)).Select(p => p.per_id).ToList();

            // The absences as FerienplanungViewModel reads them: hour entries with an absence
            // approval or on an absence work type.
            var absenzen = DBService.BDE.v_std_alle
                .Where(f => f.std_datum >= heute && f.std_datum < bis && (f.std_absenzfreigabe > 0 || f.txt_produktiv_sys == "absenz")).ToList();

            _data.Clear();
            foreach (var per in TablePer.PersonalAuswahl.Where(p => perIds.Contains(p.per_id)).GroupBy(p => p.per_id).Select(g => g.First()).OrderBy(p => p.per_name))
            {
                var row = new LehrlingRow(_data, per.per_id, per.per_name);
                //für jeden Tag im Zielzeitraum eine Zelle anlegen, abwesend wo eine Absenz gebucht ist
                for (int i = 0; i < _anzahl_tage; i++)
                {
                    var d = heute.AddDays(i);
                    row.Tage.Add(new LehrlingDateCell(row, d) { Abwesend = absenzen.Any(a => a.per_id == per.per_id && a.std_datum.Date == d) });
                }
                _data.Add(row);
            }

            // A page already shown keeps its grid, so the columns are laid out anew.
            Grid.Columns.Clear();
            Grid.Columns.Add(new GridViewDataColumn() { Name = "Name", Header = "Name", DataMemberBinding = new Binding("Name") });
            for (int i = 0; i < _anzahl_tage; i++)
            {
                var dayCol = new GridViewDataColumn()
                {
                    Name = "Datum_" + heute.AddDays(i).ToString("ddMMyyyy"),
                    Header = new TextBlock() { Text = heute.AddDays(i).ToString("dd.MM."), ToolTip = "Woche " + heute.AddDays(i).getWochenNr() },
                    DataMemberBinding = new Binding("Tage[" + i.ToString() + "].Content"),
                    CellStyleSelector = new CustomLehrlingCellStyle(i)
                };
                Grid.Columns.Add(dayCol);
            }

            Grid.AutoGenerateColumns = false;
            Grid.LeftFrozenColumnCount = 1;
            Grid.ItemsSource = _data;
        }

        #endregion


        #region Private Methods



        public void ToggleDay(int perId, DateTime datum)
        {

        }


        private void unlock(object source, System.Timers.ElapsedEventArgs e)
        {

            _locked = false;
            _timer.Stop();
        }


        #endregion

    }
}
