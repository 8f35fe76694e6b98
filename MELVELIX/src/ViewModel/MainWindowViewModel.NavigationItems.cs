/*
 * Builds the navigation entries of the main window's outlook bar: the system, recycling and
 * permission groups, and the project list taken from either the top-ten projects or the user's
 * favourites. Each group method first checks its own visibility flag, then creates OutlookBarItem
 * entries and adds only those that Utils.ProfileList does not block with the right none, so an
 * action with no profile row stays visible. Project entries are built by passing structure rows to
 * GenerateProjektItemsHelp, with a first-child item and a hit counter threaded through by
 * reference. GenerateProjektItems and GenerateFavoritenProjektItems both clear ProjektOutlookItems
 * first, so whichever runs last decides the list.
 */
using System;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Messaging;
using Telerik.Windows.Controls;
using MELVELIX.Properties;

namespace MELVELIX.ViewModel
{
	public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Appends the system master-data entries to _systemOutlookItems in the order they should
        /// appear. Nothing is cleared here, so a second call appends every visible entry again.
        /// </summary>
        private void GenerateSystemItems()
        {
            // With the system group switched off, nothing is added and ChangeArtikelAllowed keeps
            // its old value, because the early return also skips the final assignment.
            if (!SystemMainOutlookItem)
                return;

            // An entry is hidden only by a profile row for its key whose right is exactly none; a
            // missing row, or a row with any other right, leaves it visible. FirstOrDefault runs
            // the query at once, so reusing projektItem for the next entry does not change an
            // earlier check.
            var projektItem = new OutlookBarItem { Name = "Mehrwertsteuer", Action = Constants.OutlookBarActions.System_MWST, Parent = null };
            if (Utils.ProfileList
                    .Where(o => o.profileaction_itemname == projektItem.Action.ToString() && 
                                o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Lohngruppen", Action = Constants.OutlookBarActions.System_Lohngruppen, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            // Text-table entries share one action, so the key gets the Data value appended: Action
            // System_TextTabelle with Data ausbildung is compared as
            // System_TextTabelle_ausbildung, letting each table be blocked on its own.
            projektItem = new OutlookBarItem { Name = "Ausbildungen", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "ausbildung" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Einheiten", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "einheit" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            // Data is set here, but the key compared is only the action name, so this entry is
            // blocked by a plain System_Mandanten row and not by one with a Data suffix.
            projektItem = new OutlookBarItem { Name = "Mandanten", Action = Constants.OutlookBarActions.System_Mandanten, Data = "mandant" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Objektarten", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "objektart" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Dokutypen Projekt", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "doktypeProj" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Dokutypen Personal", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "doktypePer" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Ticketk" + "ategorie", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "mel" + "dung" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Ticketstatus", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "ticket" + "status" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            // As with Mandanten, the key is the action name alone, so the Data value plays no part
            // in the rights check.
            projektItem = new OutlookBarItem { Name = "Offert- u. Rechnungsvorlagen", Action = Constants.OutlookBarActions.System_OfferteTemplate, Data = "of" + "fer" + "tete" + "mplate" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Kreditorenstati", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "kreditor" + "status" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem {Name = "Konfiguration", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "co" + "n" + "fig"};
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Rabatt", Action = Constants.OutlookBarActions.System_Rabatt, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Versand", Action = Constants.OutlookBarActions.System_Versand, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem {Name = "Textetabelle", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "text" + "ta" + "belle"};
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Feriensaldo", Action = Constants.OutlookBarActions.System_TextTabelle, Data = "ferien" + "saldo" };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action + "_" + projektItem.Data &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Artikel", Action = Constants.OutlookBarActions.System_KategorieArtikel, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

           // This entry is also stored in the _abfallartenOBI field so it can be reached after
           // this method returns; the field is assigned even when the profile hides the entry.
           _abfallartenOBI = new OutlookBarItem { Name = "Abf" + "all" + "arten", Action = Constants.OutlookBarActions.Recycling_Abfallarten, Parent = null, Id = -1 };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == _abfallartenOBI.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                // The group node is added now; its data and children are set from the article
                // tree once it is loaded (SetArtikelOutlookItems).
                _systemOutlookItems.Add(_abfallartenOBI);
            }

            projektItem = new OutlookBarItem { Name = "Bereitstell" + "ungen", Action = Constants.OutlookBarActions.Recycling_Bereitstellungen, Parent = null, Id = -1 };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Gebinde", Action = Constants.OutlookBarActions.Recycling_Gebinde, Parent = null, Id = -1 };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Kursliste", Action = Constants.OutlookBarActions.Recycling_Kursliste, Id = -1 };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            projektItem = new OutlookBarItem { Name = "Margen", Action = Constants.OutlookBarActions.Recycling_Marge, Id = -1 };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == projektItem.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _systemOutlookItems.Add(projektItem);
            }

            // Article editing uses the opposite default: it is allowed only when a
            // System_KategorieArtikel row carries the right write. A missing row, none or any
            // other right sets ChangeArtikelAllowed to false, and the flag is recomputed on each
            // call that passes the flag check.
            Utils.ChangeArtikelAllowed = Utils.ProfileList.Where(o => o.profileaction_itemname == Constants.OutlookBarActions.System_KategorieArtikel.ToString() &&
                        o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() != null;
        }

        /// <summary>
        /// Fills the recycling master-data group; all four entries depend on the single "Artikel"
        /// profile key, so they are hidden or shown together.
        /// </summary>
        private void GenerateRecyclingItems()
        {
            if (!RecyclingMainOutlookItem)
                return;


            // The key is the literal string Artikel rather than an action name. When such a row
            // has the right none, the group stays empty and SystemName keeps its previous value.
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "Artikel" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                // The group heading is renamed only when the entries are actually shown.
                SystemName = "Stamm" + "daten";
                // Entries are appended without clearing RecyclingOutlookItems first, so a repeated
                // call adds all four again.
                var i = new OutlookBarItem { Name = "Abne" + "hmer", Action = Constants.OutlookBarActions.Recycling_Abnehmer, Parent = null, Id = -1 };
                RecyclingOutlookItems.Add(i);

                i = new OutlookBarItem { Name = "Artikel", Action = Constants.OutlookBarActions.Recycling_Artikel, Parent = null, Id = -1 };
                RecyclingOutlookItems.Add(i);

                i = new OutlookBarItem { Name = "Kunden", Action = Constants.OutlookBarActions.Recycling_Kunden, Parent = null, Id = -1 };
                RecyclingOutlookItems.Add(i);

                i = new OutlookBarItem { Name = "Adressen", Action = Constants.OutlookBarActions.Recycling_Adressen, Parent = null };
                RecyclingOutlookItems.Add(i);
            }
        }

        /// <summary>
        /// Adds the user and profile management entries to _berechtigungOutlookItems. Each is
        /// hidden separately by a none right on its own action key.
        /// </summary>
        private void GenerateBerechtigungItems()
        {
            if (!BerechtigungenMainOutlookItem)
                return;

            var item = new OutlookBarItem { Id = 6, Name = "Benutze" + "r", Action = Constants.OutlookBarActions.Berechtigung_User, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == item.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _berechtigungOutlookItems.Add(item);
            }

            item = new OutlookBarItem { Id = 6, Name = "Profile", Action = Constants.OutlookBarActions.Berechtigung_Profile, Parent = null };
            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == item.Action.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                _berechtigungOutlookItems.Add(item);
            }
        }

        /// <summary>
        /// Builds the entries for one project and returns the item in ProjektOutlookItems whose
        /// ProjId matches, or null if there is none. Unlike the list builders it does not clear
        /// ProjektOutlookItems, and it reads rows from AllePanelbarProjekte rather than from the
        /// top-ten set.
        /// </summary>
        private OutlookBarItem GenerateNewProjektItem(int projId)
        {
            // Both values are handed to the helper by reference and carry over from one structure
            // row to the next.
            OutlookBarItem firstChildOBI = null;
            var hitCounter = 0;


            // Only top-level structure rows, those with no projstrukt_idfrom, are passed on,
            // ordered by name. A project with several top-level rows gets one helper call per row,
            // and a project with none gets no call at all.
            foreach (var pS in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projId && o.projstrukt_idfrom == null)
                .OrderBy(o => o.projstrukt_name))
            {
                GenerateProjektItemsHelp(pS, ref firstChildOBI, ref hitCounter, true, false);
            }

            // The lookup runs after the helper calls, so it also finds an item they added; when
            // nothing matches, the caller receives null.
            var parentItem = ProjektOutlookItems.Where(o => o.ProjId == projId).FirstOrDefault();
            return parentItem;
        }

        /// <summary>
        /// Rebuilds the project list from the top-ten projects, subject to the Proj_Projekt right.
        /// </summary>
        private void GenerateProjektItems()
        {
            var hitCounter = 0;
            OutlookBarItem firstChildOBI = null;

            // The list is cleared before the rights check, so a user whose Proj_Projekt right is
            // none ends up with an empty project list rather than the previous one.
            ProjektOutlookItems.Clear();

            if (Utils.ProfileList
                .Where(o => o.profileaction_itemname == Constants.OutlookBarActions.Proj_Projekt.ToString() &&
                            o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
            {
                // Top-level rows are sorted by project number from highest to lowest, with the
                // structure name breaking ties; for example, projects 120, 118 and 97 appear in
                // that order.
                foreach (var pS in TableProj.TopTenPanelbarProjekte.Where(o => o.projstrukt_idfrom == null).
                OrderByDescending(p => p.proj_nr).ThenBy(o => o.projstrukt_name))
                {
                    // The row passed on is the one GetFirstProjStrukt returns for the project id,
                    // not pS itself, and a null result skips the project entirely.
                    var pS2 = GetFirstProjStrukt(pS.proj_id);

                    if (pS2 != null)
                    {
                        GenerateProjektItemsHelp(pS2, ref firstChildOBI, ref hitCounter, false, false);
                        // SetClosedToViolet gets whatever firstChildOBI holds after the helper
                        // call. Because the variable is declared outside the loop, its value
                        // carries over between iterations.
                        SetClosedToViolet(firstChildOBI);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the project list from the current user's favourites instead of the top-ten set;
        /// no Proj_Projekt rights check is made here.
        /// </summary>
        private void GenerateFavoritenProjektItems()
        {
            var hitCounter = 0;
            OutlookBarItem firstChildOBI = null;

            ProjektOutlookItems.Clear();

            // The v_favoriten query is filtered by Utils.UserId and ordered like the top-ten list,
            // by project number descending and then by project name. It runs only when the foreach
            // enumerates it.
            var misssedFavoritten = DBService.BDE.v_favoriten
                .Where(f => f.user_id == Utils.UserId)
                .OrderByDescending(f => f.proj_nr)
                .ThenBy(f => f.proj_name);

            foreach (var fav in misssedFavoritten)
            {
                // As in GenerateProjektItems, a favourite whose project has no first structure row
                // is skipped.
                var fVorgang = GetFirstProjStrukt(fav.proj_id);

                if (fVorgang != null)
                {
                    GenerateProjektItemsHelp(fVorgang, ref firstChildOBI, ref hitCounter, false, false);
                    SetClosedToViolet(firstChildOBI);
                }
            }
        }
    }
}
