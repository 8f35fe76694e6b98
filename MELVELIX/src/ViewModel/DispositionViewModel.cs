/*
 * Builds the disposition planning grid, which shows planned staff counts per work type and day
 * over a window starting today. Each project gets a title row and hour rows, and three total rows
 * follow for booked, present and available staff. The constructor settles the site and the window
 * title. Update must run after Grid is set: it fills the shared PlanningCache with Sollzeiten and
 * per-day entries, creates the columns, and then builds rows through generateProjektRows, loadData
 * and generateTotalRows in that order. Edited day cells are written to projplan by SaveDate. Cell
 * styles are refreshed by looking cells up through their column headers. In the overall view the
 * context menu either regroups the existing rows through reload or exports the grid to xlsx.
 */
using BDEModel;
using MELVELIX.BDEService;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One instance serves either a single project (projId given) or the overall view of a site
    /// (projId null). That choice decides which project rows are built, whether the context menu
    /// has entries, and how read-only access is decided.
    /// </summary>
    public class DispositionViewModel : BaseViewModel
    {
        /// <summary>
        /// Must be assigned from outside before Update, which adds every column to it and binds it
        /// to Rows. Every refresh method reads the realized rows from it.
        /// </summary>
        public RadGridView Grid;
        public View.DispositionWindow Window;
        /// <summary>
        /// Set in the constructor: project number and name plus the last change stamp for a project
        /// view, or a fixed text for the overall view.
        /// </summary>
        public string Titel;
        public int StandortId => _standortId;
        public ObservableCollection<PlanningRow> Rows => _data;
        /// <summary>
        /// Null for the overall view. GetMenuItems uses it to tell the two views apart, and every
        /// PlanningRow built here receives it.
        /// </summary>
        int? _windowProjId;
        int _standortId;
        GroupingMode _grouping = GroupingMode.perProject;
        /// <summary>
        /// Number of day columns and day cells per row, counted from today. Set in Update and used
        /// by every later loop over days, so columns, cells and totals all assume the same value.
        /// </summary>
        int _anzahl_tage;
        /// <summary>
        /// Backing list of the grid holding title, hour and total rows in display order. reload
        /// clears and refills this same instance, so the grid's ItemsSource keeps pointing at it.
        /// </summary>
        ObservableCollection<PlanningRow> _data;
        /// <summary>
        /// Obtained from DispositionWindowManager per project and site. It holds Sollzeiten and the
        /// per-day dictionaries, and receives this view model as Model in Update.
        /// </summary>
        PlanningCache _cache;
        /// <summary>
        /// One instance is reused for every project; generateProjektRows calls UpdateTab for a
        /// project before building that project's cockpit items.
        /// </summary>
        CockpitTabViewModel _cockpit = new CockpitTabViewModel();

        /// <summary>
        /// Only reads data to settle the site and the title; no rows or columns exist until Update
        /// runs.
        /// </summary>
        public DispositionViewModel(int? projId, int standortId = 1)
        {
            ViewModelSecName = "DispositionViewModel";
            this.LoadSecurity();

            // The site comes from the project's mandant and falls back to 1 when the project or
            // mandant is not found. For the overall view (projId null) the standortId argument
            // replaces it.
            var proj = DBService.BDE.proj.Where(p => p.proj_id == projId).FirstOrDefault();
            var mandantId = proj?.mandant_id;
            _standortId = DBService.BDE.mandant.Where(m => m.mandant_id == mandantId).FirstOrDefault()?.standort_id ?? 1;
            if (!projId.HasValue)
                _standortId = standortId;

            this._windowProjId = projId;

            _data = new ObservableCollection<PlanningRow>();

            if (projId.HasValue)
            {
                this.Titel = "Disposition " + proj.proj_nr + " / " + proj.proj_name;
                // Picks the entry with the latest planned date, not the latest change, and shows
                // that entry's change date and time. The user is resolved through per_id to the
                // person view to get the name.
                var letzterEintrag = DBService.BDE.projplan.Where(p => p.proj_id == projId).OrderByDescending(p => p.projplan_datum).FirstOrDefault();
                if (letzterEintrag != null)
                {
                    var user = DBService.BDE.user.Where(u => u.user_id == letzterEintrag.projplan_aenderunguserid).FirstOrDefault();
                    if (user?.per_id != null)
                    {
                        var per = DBService.BDE.v_per.Where(p => p.per_id == user.per_id).FirstOrDefault();

                        if (per != null && letzterEintrag.projplan_aenderungdatum != null)
                        {
                            this.Titel += " (zuletzt geändert am " + letzterEintrag.projplan_aenderungdatum.ToShortDateString() + " um " +
                                letzterEintrag.projplan_aenderungdatum.ToShortTimeString() + " Uhr von " + per.adr_name.TrimEnd() + ")";
                        }
                    }
                }
            }
            else
            {
                this.Titel = "Disposition Gesamtsicht";
            }
        }

        public void Update(int? projId)
        {
            // The cache is shared per project and site; setting Model gives it a route back to
            // this view model.
            _cache = DispositionWindowManager.getCache(projId, _standortId);
            _cache.Model = this;

            //ab heute 6 Monate im nach vorne betrachten
            var tag = DBService.BDE.stdpt
                    .Where(s => s.standort_id == _standortId && s.stdpt_datum >= DateTime.Now.Date)
                    .OrderByDescending(s => s.stdpt_datum).FirstOrDefault();
            // The count includes today: if the last stdpt date is 10 days ahead, this gives 11.
            // FirstOrDefault returns null when no future stdpt row exists for the site, and
            // the full 180 days are then used.
            _anzahl_tage = tag != null ? (tag.stdpt_datum.Value - DateTime.Now.Date).Days + 1 : 180;
            if (_anzahl_tage > 180) _anzahl_tage = 180;

            // From here on the day count is 180, so every loop below covers today plus the next
            // 179 days.
            _anzahl_tage = 180; //festgelegt auf 6 Monate, es kann per Kontextmenü aber in der Anzahl zwischen 15-180 Tage angezeigt werden

            // Sollzeiten must be loaded before generateTotalRows, which zeroes the totals of days
            // without a positive Sollzeit.
            loadSollzeiten();

            //add days to cache
            for (int i = 0; i < _anzahl_tage; i++)
            {
                // Keys use Date so they match the midnight dates of the day cells and total rows.
                // Both per-day dictionaries start at zero for each day of the window.
                var d = DateTime.Now.AddDays(i);
                this._cache.VerteilteMaproTag.Add(d.Date, 0);
                this._cache.VerfuegbareMaproTag.Add(d.Date, 0);
            }

            // The fixed columns bind to Content and ReadOnly of each row's cell objects, so every
            // cell decides its own editability. There are six of them in front of the day columns,
            // which is why six columns are frozen and 6 is the offset used to reach day cells.
            var colProjekt = new GridViewDataColumn()
            {
                Name = "Projekt",
                Header = "Projekt",
                DataMemberBinding = new Binding("Projekt.Content"),
                IsReadOnlyBinding = new Binding("Projekt.ReadOnly"),
                CellStyleSelector = new CustomCellStyle()
            };
            this.Grid.Columns.Add(colProjekt);

            var colArbeitsart = new GridViewDataColumn()
            {
                Name = "Arbeitsart",
                Header = "Arbeitsart",
                DataMemberBinding = new Binding("Arbeitsart.Content"),
                IsReadOnlyBinding = new Binding("Arbeitsart.ReadOnly"),
                CellStyleSelector = new CustomWhiteCellStyle()
            };
            this.Grid.Columns.Add(colArbeitsart);

            var colSollStd = new GridViewDataColumn()
            {
                Name = "Sollstunden",
                Header = "Sollstunden",
                DataMemberBinding = new Binding("Sollstunden.Content"),
                IsReadOnlyBinding = new Binding("Sollstunden.ReadOnly"),
                CellStyleSelector = new CustomWhiteCellStyle()
            };
            this.Grid.Columns.Add(colSollStd);            

            var colIstStd = new GridViewDataColumn()
            {
                Name = "Iststunden",
                Header = "Iststunden",
                DataMemberBinding = new Binding("Iststunden.Content"),
                IsReadOnlyBinding = new Binding("Iststunden.ReadOnly"),
                CellStyleSelector = new CustomWhiteCellStyle()
            };
            this.Grid.Columns.Add(colIstStd);

            var colGeplantStd = new GridViewDataColumn()
            {
                Name = "geplanteStunden",
                Header = "geplante Stunden",
                DataMemberBinding = new Binding("GeplanteStunden.Content"),
                IsReadOnlyBinding = new Binding("GeplanteStunden.ReadOnly"),
                CellStyleSelector = new CustomWhiteCellStyle()
            };            
            this.Grid.Columns.Add(colGeplantStd);

            var colVerfuegbareStd = new GridViewDataColumn()
            {
                Name = "verfügbareStunden",
                Header = "verfügbare Stunden",
                DataMemberBinding = new Binding("VerfuegbareStunden.Content"),
                IsReadOnlyBinding = new Binding("VerfuegbareStunden.ReadOnly"),
                CellStyleSelector = new CustomWhiteCellStyle()
            };
            this.Grid.Columns.Add(colVerfuegbareStd);

            for (int i = 0; i < _anzahl_tage; i++)
            {
                // Day column i binds to Tage[i], so every row needs at least _anzahl_tage day
                // cells in date order. The TextBlock text dd.MM. is the key RefreshDateColumnStyle
                // searches for, and within 180 days no dd.MM. value repeats.
                var dayCol = new GridViewDataColumn()
                {
                    Name = "Datum_" + DateTime.Now.AddDays(i).ToString("ddMMyyyy"),
                    Header = new TextBlock() { Text = DateTime.Now.AddDays(i).ToString("dd.MM."), ToolTip = "Woche " + DateTime.Now.AddDays(i).getWochenNr() },
                    DataMemberBinding = new Binding("Tage[" + i.ToString() + "].Content"),
                    IsReadOnlyBinding = new Binding("Tage[" + i.ToString() + "].ReadOnly"),
                };
                this.Grid.Columns.Add(dayCol);
            }

            this.Grid.AutoGenerateColumns = false;

            //rows anlegen
            if (!projId.HasValue)
            {
                //projektrows erzeugen
                var query = DBService.BDE.projplan
                    .Where(p => p.projplan_anzahl > 0 && p.projplan_datum >= DateTime.Now.Date);
                // Distinct collapses the many plan entries of a project to one id each, so only
                // projects with a positive planned count from today on appear in the overall view.
                var projIds = query.Select(p => new { p.proj_id }).ToList().Distinct().ToList();

                var mandanten = DBService.BDE.mandant.ToList();

                List<v_projekteInPanelbar> erlaubtProjekte = new List<v_projekteInPanelbar>();

                foreach (var pro in projIds)
                {
                    // Projects missing from AllePanelbarProjekte are skipped even when they have
                    // plan entries.
                    var proj = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == pro.proj_id).FirstOrDefault();

                    if (proj == null)
                        continue;

                    //standort prüfen
                    var mandant = mandanten.Where(m => m.mandant_id == proj.mandant_id).FirstOrDefault();

                    //nur die Projekte für den Standort des eigenen Standortes anzeigen
                    if (mandant?.standort_id != this._standortId)
                        continue;

                    //nur die eigenen Projekte anzeigen
                    if (Sec.IsUserRight && proj.user_id != Utils.UserId)
                        continue;

                    erlaubtProjekte.Add(proj);
                }


                // Projects appear sorted by number. Rows for each project must exist before
                // loadData runs, because it only fills day cells of rows already in _data.
                foreach (var p in erlaubtProjekte.OrderBy(p => p.proj_nr).ToList())
                {
                    generateProjektRows(projId, p.proj_id);
                    loadData(p.proj_id);
                }
            }
            else
            {
                generateProjektRows(projId, projId.Value);
                loadData(projId);
            }

            // Total rows come after every project row, and reload also keeps them at the end.
            this.generateTotalRows(projId);

            // Keeps the six fixed columns visible while scrolling through the day columns.
            Grid.LeftFrozenColumnCount = 6;
            Grid.ItemsSource = _data;

            this.Grid.RowStyleSelector = new CustomRowStyle();

            //ist der PL Schreibgeschützt oder die aktuelle SEC-Rolle
            if (projId != null)
            {
                var pl = DBService.BDE.v_projekteInPanelbar.Where(p => p.proj_id == projId).FirstOrDefault();

                // In the project view the project leader keeps an editable grid even with a
                // read-only role. Other users get a read-only grid only when their role is
                // read-only.
                if (pl.user_id == Utils.UserId)
                {
                    //PL 
                }
                else if (Sec.IsModelReadOnly)
                {
                    this.Grid.IsReadOnly = true;
                }
            }
            else if (Sec.IsModelReadOnly && !Sec.IsUserRight)
            {
                // In the overall view a read-only role makes the grid read-only, unless the user
                // has IsUserRight; such users see only their own projects.
                this.Grid.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Restyles one cell of the given row from the number and read-only flag. It compares the
        /// header's ToString with the text, which matches the fixed columns' string headers.
        /// ContainerFromItem gives null for rows the grid has not generated, and then nothing
        /// changes.
        /// </summary>
        public void RefreshNumberCellStyle(int rowIndex, string header, double number, bool isReadOnly)
        {
            GridViewRow dataRow = this.Grid.ItemContainerGenerator.ContainerFromItem(this.Grid.Items[rowIndex]) as GridViewRow;
            if (dataRow != null)
            {
                GridViewCell cell = dataRow.Cells.Where(c => c.Column.Header.ToString() == header).FirstOrDefault() as GridViewCell;
                if (cell != null)
                {
                    cell.Style = CustomNumberCellStyle.getStyle(number, isReadOnly);
                }
            }
        }

        /// <summary>
        /// Restyles the cell for one day in every realized row, finding the column by its dd.MM.
        /// header text. Only StundenRow cells are restyled. The style depends on the cache for that
        /// date and on the work type's txt_sys, which is passed only when the row's entry for that
        /// day is not "0".
        /// </summary>
        public void RefreshDateColumnStyle(DateTime date)
        {
            string header = date.Date.ToString("dd.MM.");
            foreach (var item in this.Grid.Items)
            {
                GridViewRow dataRow = this.Grid.ItemContainerGenerator.ContainerFromItem(item) as GridViewRow;
                if (dataRow != null)
                {
                    GridViewCell cell = dataRow.Cells.Where(c => c.Column.Header is TextBlock && (c.Column.Header as TextBlock).Text == header).FirstOrDefault() as GridViewCell;
                    if (cell != null)
                    {
                        string sys = "";
                        var dataRowRow = dataRow.DataContext as PlanningRow;
                        if (dataRowRow != null && dataRowRow.Arbeitsart != null && !string.IsNullOrEmpty(dataRowRow.Arbeitsart.Content))
                        {
                            var arbeitsart = TableTxt.GetArbeitsartenDispo().Where(a => a.txt_name == dataRowRow.Arbeitsart.Content).FirstOrDefault();
                            // TabIndex minus 6, the number of fixed columns, serves as the index
                            // into Tage. A work type without txt_sys, or a cell showing "0",
                            // leaves sys empty.
                            if(arbeitsart != null && !string.IsNullOrWhiteSpace(arbeitsart.txt_sys) && 
                                dataRowRow.Tage != null && dataRowRow.Tage.Count >= cell.TabIndex-6 && dataRowRow.Tage[cell.TabIndex - 6].Content != "0")
                            {
                                sys = arbeitsart.txt_sys;
                            }
                        }

                        if (dataRowRow.RowType == PlanningRowType.StundenRow)
                        {
                            cell.Style = CustomDateCellStyle.getStyle(this._cache, date, sys);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Restyles each day of the window from today on. Every call scans all realized rows, so
        /// the work grows with days times rows.
        /// </summary>
        public void RefreshAllDateColumnStyle()
        {
            for (int i = 0; i < _anzahl_tage; i++)
            {
                var date = DateTime.Now;
                date = date.AddDays(i).Date;

                this.RefreshDateColumnStyle(date);
            }
        }

        /// <summary>
        /// Persists one day cell under the key of project, date and work type, so there is one
        /// projplan entry per combination. An existing entry is updated, otherwise a new one is
        /// added. Both carry the current time and user, which the constructor later shows in the
        /// title, and SaveChanges runs on every call.
        /// </summary>
        public void SaveDate(DateCell dc)
        {
            var data = DBService.BDE.projplan.Where(p => p.proj_id == dc.Row.ProjId && p.projplan_datum == dc.Date && p.txt_arbeitsart_id == dc.Row.ArbeitsartId).FirstOrDefault();
            if (data != null)
            {
                data.projplan_anzahl = dc.Anzahl;
                data.projplan_aenderungdatum = DateTime.Now;
                data.projplan_aenderunguserid = Utils.UserId;
                DBService.BDE.UpdateObject(data);
            }
            else
            {
                projplan plan = new projplan();
                plan.proj_id = dc.Row.ProjId.Value;
                plan.projplan_datum = dc.Date;
                plan.txt_arbeitsart_id = dc.Row.ArbeitsartId;
                plan.projplan_anzahl = dc.Anzahl;
                plan.projplan_aenderungdatum = DateTime.Now;
                plan.projplan_aenderunguserid = Utils.UserId;
                DBService.BDE.AddToprojplan(plan);
            }

            DBService.BDE.SaveChanges();
        }

        /// <summary>
        /// The first item names the grouping that a click switches to, and the second starts the
        /// export. MenuAction tells the two apart by their text.
        /// </summary>
        public IEnumerable GetMenuItems()
        {
            //aus dem Projekt wird das Disponsitions-Fenster geöffnet => nur Einstellungen, daher kein Menü
            ObservableCollection<ContextMenuItem> collection = new ObservableCollection<ContextMenuItem>();
            if (_windowProjId != null)
                return collection;

            var gruppierung = "nach Arbeitsart gruppieren";
            if (_grouping == GroupingMode.perWorkType)
            {
                gruppierung = "nach Projekt gruppieren";
            }

            ContextMenuItem gruppierungMenue = new ContextMenuItem { Text = gruppierung };
            collection.Add(gruppierungMenue);

            ContextMenuItem excelExport= new ContextMenuItem { Text = "Excel-Export" };
            collection.Add(excelExport);

            return collection;
        }

        public void MenuAction(ContextMenuItem artikelMenu)
        {
            // Any text other than the export text is treated as the grouping item, the only other
            // entry this menu offers.
            if (artikelMenu.Text == "Excel-Export")
            {
                this.excelExport();
            } else
            {
                if (_grouping == GroupingMode.perProject)
                {
                    _grouping = GroupingMode.perWorkType;
                }
                else
                {
                    _grouping = GroupingMode.perProject;
                }

                // reload only rearranges the existing row objects; no data is read again from the
                // database.
                this.reload();
            }
        }

        /// <summary>
        /// Rebuilds _data from a snapshot of its current rows, and the two modes depend on each
        /// other. perWorkType drops the title rows and copies each project's title, taken from the
        /// title rows in the snapshot, into Projekt.Content of its hour rows. perProject groups
        /// hour rows by that copied name, creates fresh title rows from it and clears the name
        /// again. This works because the grid starts in perProject and every call switches to the
        /// other mode.
        /// </summary>
        void reload()
        {
            var daten = _data.ToList();
            _data.Clear();

            switch (_grouping)
            {
                case GroupingMode.perProject:

                    var projekte = daten.Where(p => p.RowType == PlanningRowType.StundenRow)
                        .OrderBy(p => p.Projekt.Content)
                        .GroupBy(p => p.Projekt.Content)
                        .Select(p => p.First()).Distinct().ToList();
                    foreach (var projekt in projekte)
                    {
                        //can titelrow anlegen

                        PlanningRow titelRow = new PlanningRow(_data, projekt.ProjId, _windowProjId, PlanningRowType.TitelRow);
                        titelRow.Projekt = new PlanningCell(titelRow, projekt.Projekt.Content, true);
                        this.setRowReadOnly(titelRow);
                        _data.Add(titelRow);

                        // Hour rows are collected by ProjId rather than by name, so the name only
                        // decides order and the title text.
                        var stundenRows = daten.Where(a => a.ProjId == projekt.ProjId && a.RowType == PlanningRowType.StundenRow).ToList();
                        foreach (var item in stundenRows)
                        {
                            item.Projekt.Content = "";
                            _data.Add(item);
                        }
                    }
                    break;

                case GroupingMode.perWorkType:

                    // Work types are ordered by name and reduced to distinct ids in first-seen
                    // order. Title and total rows enter this list too but are filtered out again
                    // by the StundenRow check below.
                    var arbeitsarten = daten.OrderBy(a => a.Arbeitsart.Content).Select(a => a.ArbeitsartId).Distinct().ToList();
                    foreach (int arbeitsart in arbeitsarten)
                    {
                        var zeilen = daten.Where(z => z.ArbeitsartId == arbeitsart && z.RowType == PlanningRowType.StundenRow);
                        foreach (PlanningRow zeile in zeilen)
                        {
                            zeile.Projekt.Content = daten.Where(z => z.ProjId == zeile.ProjId && z.RowType == PlanningRowType.TitelRow).FirstOrDefault().Projekt.Content;
                            _data.Add(zeile);
                        }
                    }
                    break;
            }

            // The three total rows are re-added as the same objects at the end, after the project
            // rows, in the order booked, present, available.
            var gebuchtRow = daten.Where(t => t.RowType == PlanningRowType.GebuchtRow).FirstOrDefault();
            _data.Add(gebuchtRow);
            var anwesendRow = daten.Where(t => t.RowType == PlanningRowType.AnwesendRow).FirstOrDefault();
            _data.Add(anwesendRow);
            var verfuegbarRow = daten.Where(t => t.RowType == PlanningRowType.VerfuegbarRow).FirstOrDefault();
            _data.Add(verfuegbarRow);

            this.Grid.UpdateLayout();
        }

        /// <summary>
        /// Asks for a day count and exports the fixed columns plus that many leading day columns to
        /// an xlsx file in the temp folder, then passes the file to Process.Start. Cancel, input
        /// that does not parse, and 0 all end without exporting.
        /// </summary>
        void excelExport()
        {
            string tage = "";

            if (!BDEMessage.ShowInput("Anzahl Tage", "Wie viele Tage sollen exportiert werden?", ref tage))
            {
                return;
            }

            int anzTage = 0;

            if(!int.TryParse(tage, out anzTage) || anzTage == 0)
            {
                return;
            }

            GridViewDocumentExportOptions options = new GridViewDocumentExportOptions()
            {
                ShowColumnHeaders = true,
                ShowColumnFooters = false,
                ShowGroupFooters = false,
                ExportDefaultStyles = false,
                AutoFitColumnsWidth = true
            };

            // Excludes the trailing day columns. Example: with 180 days and input 30, i runs from
            // 150 down to 1 and excludes Columns[Count - i]. With 186 columns that is indices 36
            // to 185, leaving the six fixed columns and the first 30 days. An input of 180 or more
            // excludes nothing.
            if (anzTage < this._anzahl_tage)
            {
                for (int i = this._anzahl_tage - anzTage; i > 0; i--)
                {
                    if (i < Grid.Columns.Count)
                        options.ExcludedColumns.Add(Grid.Columns[Grid.Columns.Count - i]);
                }
            }

            // The file name is fixed, so each export replaces the previous file; FileMode.Create
            // truncates an existing one.
            string xlsxFile = Path.GetTempPath() + "disposition.xlsx";
            Stream stream = new FileStream(xlsxFile, FileMode.Create);
            Grid.ExportToXlsx(stream, options);
            stream.Flush();
            stream.Close();
            Process.Start(xlsxFile);
        }

        /// <summary>
        /// Fills the day cells of rows already created by generateProjektRows with stored counts
        /// from today on. An entry is dropped when its project has no row for its work type, or
        /// when its date matches none of the row's day cells.
        /// </summary>
        void loadData(int? projId)
        {
            var query = DBService.BDE.projplan
                .Where(p => p.proj_id == projId && p.projplan_datum >= DateTime.Now.Date);
            var data = query.ToList();
            foreach (var d in data)
            {
                var row = _data.Where(a => a.ProjId == projId && a.ArbeitsartId == d.txt_arbeitsart_id).FirstOrDefault();
                if (row != null)
                {
                    //gibt es einen Tag in der Zeile (wenn die Auswahl über 90 Tage geändert wird)
                    var dd = row.Tage.Where(dat => (dat as DateCell).Date == d.projplan_datum).FirstOrDefault();

                    if (dd != null)
                        (dd as DateCell).Anzahl = d.projplan_anzahl;
                }
            }
        }

        /// <summary>
        /// Builds a read-only title row and one hour row per work type for a project. Work types
        /// with their Soll and Ist hours come from the cockpit tree of each active section. The
        /// path runs from the Kosten item to its Abschnitt children, which are matched to the
        /// section's projartikel by art id, then to the Stunden child whose children carry the
        /// hours.
        /// </summary>
        void generateProjektRows(int? windowProjId, int projId)
        {
            var proj = DBService.BDE.proj.Where(p => p.proj_id == projId).FirstOrDefault();
            var projHead = proj?.proj_nr + " " + proj?.proj_name;

            // Only sections whose status equals the active order status contribute hours.
            var abschnitte = DBService.BDE.projstrukt
                .Where(p => p.proj_id == projId && p.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).ToList();
            //projartikel holen, die nicht als ausgeblendet markiert sind
            var projartikel = DBService.BDE.v_projartikel.Where(o => o.proj_id == projId && o.txt_sys == "abschnitt" && o.projartikel_idto == 1)
                .OrderBy(a => a.projartikel_order).ToList();
            var data = DBService.BDE.v_projartikel.Where(o => o.proj_id == projId)
                .Where(o => o.projartikel_itemtype != (int)CockbitItemType.Abschnitt)
                .OrderBy(o => o.projstrukt_id).ToList();
            var stds = DBService.BDE.v_std.Where(o => o.proj_id == projId && o.std_freigabe)
                .OrderBy(o => o.art_id_arbeitsart).ToList();

            // Called once per project, before CreateCockpitItems is called for that project's
            // sections.
            _cockpit.UpdateTab(projId);

            List<Arbeitsart> arbeitsarten = new List<Arbeitsart>();

            //anhand Abschnitten die Stunden und Arbeitsarten sammeln
            foreach (var projAb in abschnitte)
            {
                var abschnittData = _cockpit.CreateCockpitItems(projAb).Childs
                    .Where(c => c.ItemType == CockbitItemType.Kosten).FirstOrDefault()
                    .Childs.Where(c => c.ItemType == CockbitItemType.Abschnitt).ToList();

                foreach (var projab in projartikel.Where(a => a.projstrukt_id == projAb.projstrukt_id))
                {
                    var kostenItem = abschnittData.Where(a => a.AbschnittId == projab.art_id).FirstOrDefault();

                    if (kostenItem == null)
                        continue;

                    var mengenItem = kostenItem.Childs.Where(c => c.ItemType == CockbitItemType.Stunden).FirstOrDefault();

                    if (mengenItem == null)
                        continue;

                    //die Arbeitsarten des Mengeneintrages holen
                    var arbeitsartenItems = this.getArbeitsarten(mengenItem.Childs);

                    // Merges by work type id across sections and articles. Example: one section
                    // yields type 12 with 10 Soll and 4 Ist hours, and another yields type 12 with
                    // 5 and 1. The result is a single row showing 15 and 5.
                    foreach (Arbeitsart arbart in arbeitsartenItems)
                    {
                        if (arbeitsarten.Where(a => a.arbeitsart_art_id == arbart.arbeitsart_art_id).Count() == 0)
                        {
                            arbeitsarten.Add(arbart);
                        }
                        else
                        {
                            var arbartz = arbeitsarten.Where(a => a.arbeitsart_art_id == arbart.arbeitsart_art_id).FirstOrDefault();
                            arbartz.sollStunden += arbart.sollStunden;
                            arbartz.istStunden += arbart.istStunden;
                        }
                    }
                }
            }

            //projekt titel row
            PlanningRow titelRow = new PlanningRow(_data, projId, windowProjId, PlanningRowType.TitelRow);
            titelRow.Projekt = new PlanningCell(titelRow, projHead, true);
            this.setRowReadOnly(titelRow);
            _data.Add(titelRow);
            
            // Rows are sorted by work type name. ArbeitsartId holds the work type text id, which
            // loadData and SaveDate match against projplan.txt_arbeitsart_id.
            foreach (var arbart in arbeitsarten.OrderBy(a => a.arbeitsart_name))
            {
                PlanningRow stundenRow = new PlanningRow(_data, projId, windowProjId, PlanningRowType.StundenRow);
                stundenRow.ArbeitsartId = arbart.arbeitsart_art_id;
                stundenRow.Projekt = new PlanningCell(stundenRow, "", true);
                stundenRow.Arbeitsart = new PlanningCell(stundenRow, arbart.arbeitsart_name, true);
                stundenRow.Sollstunden = new PlanningCell(stundenRow, arbart.sollStunden.ToString(), true);
                stundenRow.Iststunden = new PlanningCell(stundenRow, arbart.istStunden.ToString(), true);
                stundenRow.GeplanteStunden = new GeplanteStundenCell(stundenRow, "", true);
                stundenRow.VerfuegbareStunden = new VerfuegbareStundenCell(stundenRow, "", true);

                //für jeden Tag im Zielzeitraum eine Zelle anlegen, per Default leer
                for (int i = 0; i < _anzahl_tage; i++)
                {
                    // One cell per window day, starting at count 0 and in column order, so Tage[i]
                    // lines up with day column i.
                    var d = DateTime.Now.AddDays(i);
                    stundenRow.Tage.Add(new DateCell(stundenRow, 0, d.Date));
                }

                _data.Add(stundenRow);
            }
        }

        /// <summary>
        /// Appends the booked, present and available staff rows for the window, with counts from a
        /// service call. In the overall view, users with IsUserRight get the project-leader variant
        /// of the query, filtered by their user id.
        /// </summary>
        void generateTotalRows(int? projId)
        {
            List<BDEService.vmHolder> data;

            if (projId == null && Sec.IsUserRight)
            {
                // The requested range ends at today plus _anzahl_tage, one day past the last
                // column.
                data = BDEServiceClient.Service.GetVerfuegbareMitarbeiterProjleiter(DateTime.Now.Date, DateTime.Now.AddDays(_anzahl_tage).Date, projId, _standortId, Utils.UserId)
                    .ToList();
            }
            else
            {
                data = BDEServiceClient.Service.GetVerfuegbareMitarbeiter(DateTime.Now.Date, DateTime.Now.AddDays(_anzahl_tage).Date, projId, _standortId)
                    .ToList();
            }

            PlanningRow gebuchtRow = new PlanningRow(_data, projId, projId, PlanningRowType.GebuchtRow);
            gebuchtRow.Projekt = new PlanningCell(gebuchtRow, "Anzahl MA gebucht", true);
            gebuchtRow.Arbeitsart = new PlanningCell(gebuchtRow, "", true);
            gebuchtRow.Sollstunden = new PlanningCell(gebuchtRow, "", true);
            gebuchtRow.Iststunden = new PlanningCell(gebuchtRow, "", true);
            gebuchtRow.GeplanteStunden = new PlanningCell(gebuchtRow, "", true);
            gebuchtRow.VerfuegbareStunden = new PlanningCell(gebuchtRow, "", true);


            PlanningRow anwesendRow = new PlanningRow(_data, projId, projId, PlanningRowType.AnwesendRow);
            anwesendRow.Projekt = new PlanningCell(anwesendRow, "Anzahl MA anwesend", true);
            anwesendRow.Arbeitsart = new PlanningCell(anwesendRow, "", true);
            anwesendRow.Sollstunden = new PlanningCell(anwesendRow, "", true);
            anwesendRow.Iststunden = new PlanningCell(anwesendRow, "", true);
            anwesendRow.GeplanteStunden = new PlanningCell(anwesendRow, "", true);
            anwesendRow.VerfuegbareStunden = new PlanningCell(anwesendRow, "", true);

            PlanningRow verfuegbarRow = new PlanningRow(_data, projId, projId, PlanningRowType.VerfuegbarRow);
            verfuegbarRow.Projekt = new PlanningCell(verfuegbarRow, "Anzahl MA verfügbar", true);
            verfuegbarRow.Arbeitsart = new PlanningCell(verfuegbarRow, "", true);
            verfuegbarRow.Sollstunden = new PlanningCell(verfuegbarRow, "", true);
            verfuegbarRow.Iststunden = new PlanningCell(verfuegbarRow, "", true);
            verfuegbarRow.GeplanteStunden = new PlanningCell(verfuegbarRow, "", true);
            verfuegbarRow.VerfuegbareStunden = new PlanningCell(verfuegbarRow, "", true);

            //für jeden Tag im Zielzeitraum den verfügbaren MA holen, Projektunabhängig
            for (int i = 0; i < _anzahl_tage; i++)
            {
                var date = DateTime.Now;
                date = date.AddDays(i).Date;

                // Days without a service entry count as zero in all three rows.
                var m = data.Where(x => x.Datum == date).FirstOrDefault();
                var gebucht = m != null ? m.AnzahlGebucht : 0;
                var anwesend = m != null ? m.AnzahlAnwesend : 0;
                var verfuegbar = m != null ? m.AnzahlVerfuegbar : 0;

                // Days without a Sollzeit entry, or with 0 planned hours, show 0 in all three rows
                // whatever the service returned.
                if(!_cache.Sollzeiten.Keys.Contains(date.Date) || _cache.Sollzeiten[date.Date] == 0)
                {
                    gebucht = 0;
                    anwesend = 0;
                    verfuegbar = 0;
                }

                // Total cells are added per day in window order, matching the day columns. After
                // them, the booked count goes into VerteilteMaproTag when a project is open or the
                // user has IsUserRight; otherwise the zero from Update stays.
                gebuchtRow.Tage.Add(new TotalCell(gebuchtRow, gebucht, date.Date));
                anwesendRow.Tage.Add(new TotalCell(anwesendRow, anwesend, date.Date));
                verfuegbarRow.Tage.Add(new TotalCell(verfuegbarRow, verfuegbar, date.Date));

                //nur wenn wirklich das gesamte Disposituonsfenster geladen ist, nicht aber wenn im Projekt z.B. der Kalender angesehen wird
                if (projId != null || (projId == null && Sec.IsUserRight))
                    this._cache.VerteilteMaproTag[date.Date] = gebucht;
            }

            _data.Add(gebuchtRow);
            _data.Add(anwesendRow);
            _data.Add(verfuegbarRow);
        }

        /// <summary>
        /// Ensures every fixed column has a read-only cell, creating empty ones where missing, and
        /// makes all day cells read-only.
        /// </summary>
        void setRowReadOnly(PlanningRow row)
        {
            if (row.Projekt == null)
                row.Projekt = new PlanningCell(row, "", true);
            else
                row.Projekt.ReadOnly = true;

            if (row.Arbeitsart == null)
                row.Arbeitsart = new PlanningCell(row, "", true);
            else
                row.Arbeitsart.ReadOnly = true;

            if (row.Sollstunden == null)
                row.Sollstunden = new PlanningCell(row, "", true);
            else
                row.Sollstunden.ReadOnly = true;

            if (row.Iststunden == null)
                row.Iststunden = new PlanningCell(row, "", true);
            else
                row.Iststunden.ReadOnly = true;

            if (row.GeplanteStunden == null)
                row.GeplanteStunden = new PlanningCell(row, "", true);
            else
                row.GeplanteStunden.ReadOnly = true;

            if (row.VerfuegbareStunden == null)
                row.VerfuegbareStunden = new PlanningCell(row, "", true);
            else
                row.VerfuegbareStunden.ReadOnly = true;

            // A row without day cells first gets one per window day, so its Tage[i] bindings
            // resolve like those of the hour rows.
            if (row.Tage.Count == 0)
            {
                for (int i = 0; i < _anzahl_tage; i++)
                {
                    var d = DateTime.Now.AddDays(i);
                    row.Tage.Add(new DateCell(row, 0, d.Date));
                }
            }

            foreach (PlanningCell cell in row.Tage)
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Loads planned hours per date for this site from today on into the cache.
        /// generateTotalRows uses them to blank out days without hours. Keys are dates without
        /// time, matching the day cells.
        /// </summary>
        void loadSollzeiten()
        {
            var data = DBService.BDE.stdpt.Where(s => s.standort_id == _standortId && s.stdpt_datum >= DateTime.Now.Date);
            foreach (var d in data)
            {
                _cache.Sollzeiten.Add(d.stdpt_datum.Value.Date, d.stdpt_sollstd.Value);
            }
        }

        /// <summary>
        /// Sums Soll and Ist hours of the given cockpit items per work type, taking the work type
        /// from the txt_arbeitsart_id of each item's article. Items without ArbeitsartId, or whose
        /// article has no work type, are skipped. Example: two items whose articles both point to
        /// type 12, with 8 and 3 Soll hours, give one entry with 11.
        /// </summary>
        List<Arbeitsart> getArbeitsarten(List<CockbitItem> abschnittData)
        {
            List<Arbeitsart> arbeitsarten = new List<Arbeitsart>();

            foreach (var data in abschnittData.Where(a => a.ArbeitsartId != null))
            {
                var art = TableArt.AllArtikel.Where(a => a.art_id == data.ArbeitsartId).FirstOrDefault();

                if (art.txt_arbeitsart_id == null)
                    continue;

                if(arbeitsarten.Where(a => a.arbeitsart_art_id == art.txt_arbeitsart_id).Count() == 0)
                {
                    var name = DBService.BDE.txt.Where(t => t.txt_id == art.txt_arbeitsart_id).FirstOrDefault().txt_name;
                    // The first argument is the item's article id. The second is the work type id
                    // that serves as merge key here and as ArbeitsartId of the hour row.
                    var arbeitsart = new Arbeitsart((int)data.ArbeitsartId, (int)art.txt_arbeitsart_id, name,
                        (double)data.SollH, (double)data.IstH);

                    arbeitsarten.Add(arbeitsart);
                }
                else
                {
                    var arbeitsart = arbeitsarten.Where(a => a.arbeitsart_art_id == art.txt_arbeitsart_id).FirstOrDefault();
                    arbeitsart.sollStunden += (double)data.SollH;
                    arbeitsart.istStunden += (double)data.IstH;
                }                
            }

            return arbeitsarten;
        }
    }
}
