/*
 * Represents one node of a navigation tree, with children in MenuItems and a back-link in Parent,
 * and holds display state that raises change notifications for data binding. Assigning Name can
 * write the new name to the database for project-structure and accounting items before it
 * notifies. UpdateName changes only the displayed text. The read-only Projekt* properties derive
 * their text from the attached VProj row and return an empty string when no row is attached.
 */
using MELVELIX.Service;
using static MELVELIX.Utilities.Constants;
using System;
using System.Linq;
using System.Windows.Media;

namespace MELVELIX.ViewModel
{
    public class OutlookBarItem : BaseViewModel
    {
        public OutlookBarItem()
        {
            // Starts with an empty collection so child nodes can be added at once; the public
            // setter can still replace it.
            MenuItems = new System.Collections.ObjectModel.ObservableCollection<OutlookBarItem>();
        }

        /// <summary>
        /// PANELBAR Id
        /// </summary>
        public int? Id { get; set; }
        public int ProjId { get; set; }
        /// <summary>
        /// The Name setter reads Action and Id to choose its database write, so set both before
        /// Name; in an object initializer, list them earlier.
        /// </summary>
        public OutlookBarActions Action { get; set; }

        public bool Marked { get; set; }

        /// <summary>
        /// BDE System Name
        /// </summary>
        public string Sys { get; set; }

        private string _name;
        /// <summary>
        /// PANELBAR Anzeige Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // A null or empty name skips every database write but still updates the
                    // displayed text below. For offer and order items, the setter renames the
                    // projstrukt row whose id equals Id, and also a Verweis-type article that
                    // points to this node.
                    if (!string.IsNullOrEmpty(value) && (Action == OutlookBarActions.Proj_Offerte || Action == OutlookBarActions.Proj_Auftrag))
                    {
                        var qProjStruktTask = Service.DBService.BDE.projstrukt.Where(o => o.projstrukt_id == this.Id);
                        BDEModel.projstrukt vProjStruktTask = qProjStruktTask.FirstOrDefault();
                        if (vProjStruktTask != null)
                        {
                            // The event gets the old name from the row before the next line
                            // overwrites it, so these two lines must stay in this order.
                            Utilities.UpdateEvents.ChangeProjektStruktName(Id ?? 0, vProjStruktTask.projstrukt_name, value, vProjStruktTask.proj_id);
                            vProjStruktTask.projstrukt_name = value;
                            // Each entity is saved on its own, so renaming a project item can
                            // issue two separate SaveChanges calls.
                            Service.DBService.BDE.UpdateObject(vProjStruktTask);
                            Service.DBService.BDE.SaveChanges();
                        }

                        // Only the first matching Verweis article is renamed, even if several
                        // point to this node.
                        var qProjArtikel = Service.DBService.BDE.projartikel
                            .Where(o => o.projstrukt_id_nachtrag == this.Id && o.projartikel_itemtype == (int)ProjektArtikelListItemType.Verweis);
                        BDEModel.projartikel vProjArtikel = qProjArtikel.FirstOrDefault();
                        if (vProjArtikel != null)
                        {
                            vProjArtikel.projartikel_name = value;
                            Service.DBService.BDE.UpdateObject(vProjArtikel);
                            Service.DBService.BDE.SaveChanges();
                        }
                    }
                    else if (Action == OutlookBarActions.BuchhaltungMainOutlookItem)
                    {
                        // Accounting items are written only when Data holds a buchhaltung entity;
                        // with any other Data nothing is saved.
                        BDEModel.buchhaltung vB = Data as BDEModel.buchhaltung;
                        if (vB != null)
                        {
                            vB.buchhaltung_name = value;
                            Service.DBService.BDE.UpdateObject(vB);
                            Service.DBService.BDE.SaveChanges();
                        }
                    }


                    // The field and the notification are updated even when no database row was
                    // found or written.
                    _name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }


        public string IdStr
        {
            get
            {
                // With Prirero set, an Id of 42 and a VProj row whose projstrukt_id is 42, this
                // returns " / 42"; otherwise it returns an empty string.
                if (TableTxt.Prirero && this.Id == VProj?.projstrukt_id)
                    return string.Format(" / {0}", Id);
                else
                    return "";
            }
        }

        private string _icon;

        /// <summary>
        /// Icon URI
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged(() => Icon);
                }
            }
        }

        private System.Windows.Media.Brush _textBrush = Brushes.Black;

        public System.Windows.Media.Brush TextBrush
        {
            get { return _textBrush; }
            set
            {
                // Comparing with object.Equals means that assigning the same brush again raises no
                // notification.
                if (!object.Equals(_textBrush, value))
                {
                    _textBrush = value;
                    OnPropertyChanged(() => TextBrush);
                }
            }
        }

        private System.Windows.Media.Brush _backgroundBrush = System.Windows.Media.Brushes.Transparent;

        public System.Windows.Media.Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set
            {
                if (!object.Equals(_backgroundBrush, value))
                {
                    _backgroundBrush = value;
                    OnPropertyChanged(() => BackgroundBrush);
                }
            }
        }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged(() => IsExpanded);
                }
            }
        }

        public System.Collections.Generic.IList<OutlookBarItem> MenuItems { get; set; }

        public OutlookBarItem Parent { get; set; }

        public object Data { get; set; }

        public BDEModel.v_projekteInPanelbar VProj { get; set; }


        public string ProjektTyp
        {
            get
            {
                if (this.VProj != null)
                {
                    // Only the two status-table codes are mapped to labels; any other code gives
                    // an empty string.
                    if (this.VProj.teilprojekt_type == "offertstatus")
                        return "Offerte";
                    if (this.VProj.teilprojekt_type == "auftragstatus")
                        return "Auftrag";
                }
                return "";
            }
        }

        public string Projektleiter
        {
            get
            {
                if (this.VProj != null)
                {
                    return Utilities.Utils.GetTextWithSpace(this.VProj.plVorname) +
                        Utilities.Utils.GetText(this.VProj.plNachname);
                }
                return "";
            }
        }

        public string ProjektTypSys
        {
            get
            {
                if (this.VProj != null)
                {
                    return this.VProj.teilprojekt_type;
                }
                return "";
            }
        }

        public string ProjektStatus
        {
            get
            {
                if (this.VProj != null)
                {
                    // Looks up the status text by id on every read; nothing is cached in this
                    // item.
                    return Service.TableTxt.GetTxt(this.VProj.txt_teilprojstatus_id).txt_name;
                }
                return "";
            }
        }

        public string ProjektStatusSys
        {
            get
            {
                if (this.VProj != null)
                {
                    return Service.TableTxt.GetTxt(this.VProj.txt_teilprojstatus_id).txt_sys;
                }
                return "";
            }
        }

        /// <summary>
        /// Unlike the Name setter, this never touches the database and raises the notification even
        /// when the name has not changed.
        /// </summary>
        public void UpdateName(string newName)
        {
            this._name = newName;
            this.OnPropertyChanged(() => Name);
        }
    }
}
