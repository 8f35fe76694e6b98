/*
 * A static event hub that lets one part of the UI announce a data change and lets any number of
 * other parts react without referencing each other. Each notification consists of a delegate type,
 * a static event of that type, and a static method that raises it: callers use the method and
 * subscribers attach to the event. Raising uses the null-conditional operator, so a call with no
 * subscribers does nothing. Handlers run synchronously on the raising thread, one after another in
 * subscription order. Because the events are static, each subscriber stays referenced until it
 * detaches with -=.
 */
using Telerik.Windows.Controls.Scheduling;
using BDEModel;
using MELVELIX.Service;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Calendar;
using Telerik.Windows.Controls.GanttView;
using MELVELIX.ViewModel;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.Utilities
{
    public static class UpdateEvents
    {
        /// <summary>
        /// The bool passed here and in the other insert-style events is forwarded unchanged; its
        /// meaning is settled between the raising code and the handlers.
        /// </summary>
        public delegate void ChangeTicketDelegate(BDEModel.ticket newTicket, bool insert);

        public static event ChangeTicketDelegate ChangeTicketsEvent;
        /// <summary>
        /// An exception thrown by any handler propagates to the caller of this method, and the
        /// handlers after it do not run.
        /// </summary>
        public static void ChangeTickets(BDEModel.ticket item, bool insert)
        {
            ChangeTicketsEvent?.Invoke(item, insert);
        }

        public delegate void ChangeProjekteDelegate(BDEModel.proj item, bool insert);

        public static event ChangeProjekteDelegate ChangeProjekteEvent;
        public static void ChangeProjekte(BDEModel.proj item, bool insert)
        {
            ChangeProjekteEvent?.Invoke(item, insert);
        }

        public delegate void UpdateProjektViewDelegate(BDEModel.proj item);
        public static event UpdateProjektViewDelegate UpdateProjektViewEvent;
        /// <summary>
        /// Unlike ChangeProjekte, this passes only the project, with no insert flag.
        /// </summary>
        public static void UpdateProjektView(BDEModel.proj item)
        {
            UpdateProjektViewEvent?.Invoke(item);
        }
        
        public delegate void ChangeProjektDokumentDelegate(BDEModel.dok item, int dokId);

        public static event ChangeProjektDokumentDelegate ChangeProjektDokumentEvent;
        /// <summary>
        /// The document entity and an int id are passed side by side; the id is forwarded as given
        /// and is not checked against item.
        /// </summary>
        public static void ChangeProjektDokument(BDEModel.dok item, int dokId)
        {
            ChangeProjektDokumentEvent?.Invoke(item, dokId);
        }

        public delegate void ChangePerDokumentDelegate(BDEModel.perdok item, int id);

        public static event ChangePerDokumentDelegate ChangePerDokumentEvent;
        /// <summary>
        /// Same shape as ChangeProjektDokument, but for personnel documents.
        /// </summary>
        public static void ChangePerDokument(BDEModel.perdok item, int id)
        {
            ChangePerDokumentEvent?.Invoke(item, id);
        }
        
        public delegate void ChangeProjektStruktDelegate(BDEModel.projstrukt item, bool insert);

        public static event ChangeProjektStruktDelegate ChangeProjektStruktEvent;
        /// <summary>
        /// insert defaults to true, so a call with only the item is raised with insert set.
        /// </summary>
        public static void ChangeProjektStrukt(BDEModel.projstrukt item, bool insert = true)
        {
            ChangeProjektStruktEvent?.Invoke(item, insert);
        }

        public delegate void ChangeProjektStruktNameDelegate(int projstruktId, string oldName, string newName, int projId);

        public static event ChangeProjektStruktNameDelegate ChangeProjektStruktNameEvent;
        /// <summary>
        /// Only ids and strings are passed, not the entity; both the old and the new name travel
        /// together with the owning project id.
        /// </summary>
        public static void ChangeProjektStruktName(int projstruktId, string oldName, string newName, int projId)
        {
            ChangeProjektStruktNameEvent?.Invoke(projstruktId, oldName, newName, projId);
        }
        
        public delegate void ChangeProjektStruktStatusDelegate(BDEModel.projstrukt item);

        public static event ChangeProjektStruktStatusDelegate ChangeProjektStruktStatusEvent;
        /// <summary>
        /// Carries the whole structure entity, so handlers read the new status from it themselves.
        /// </summary>
        public static void ChangeProjektStruktStatus(BDEModel.projstrukt item)
        {
            ChangeProjektStruktStatusEvent?.Invoke(item);
        }
        
        public delegate void ChangeLohngruppeDelegate(BDEModel.lohngruppe grp, bool insert);

        public static event ChangeLohngruppeDelegate ChangeLohngruppeEvent;
        /// <summary>
        /// Follows the same item-plus-insert pattern as tickets and projects.
        /// </summary>
        public static void ChangeLohngruppe(BDEModel.lohngruppe grp, bool insert)
        {
            ChangeLohngruppeEvent?.Invoke(grp, insert);
        }
        
        /// <summary>
        /// ChangeStdDelegate and InsertStdDelegate have the same signature but are distinct types.
        /// One handler method can be attached to both events, but a delegate instance of one type
        /// cannot be added to the other event.
        /// </summary>
        public delegate void ChangeStdDelegate(BDEModel.std item);

        public delegate void InsertStdDelegate(BDEModel.std item);

        public static event InsertStdDelegate InsertStdEvent;
        public static void InsertStd(BDEModel.std item)
        {
            InsertStdEvent?.Invoke(item);
        }

        public static event ChangeStdDelegate ChangeStdEvent;
        public static void ChangeStd(BDEModel.std item)
        {
            ChangeStdEvent?.Invoke(item);
        }
        
        public delegate void DeleteStdDelegate(int stdId, int? regieArtikelId);

        public static event DeleteStdDelegate DeleteStdEvent;
        /// <summary>
        /// Deletion passes only ids; regieArtikelId is nullable and is forwarded as given,
        /// including null.
        /// </summary>
        public static void DeleteStd(int stdId, int? regieArtikelId)
        {
            DeleteStdEvent?.Invoke(stdId, regieArtikelId);
        }

        public delegate void ChangeStdFreigabeDelegate(BDEModel.std item);

        public static event ChangeStdFreigabeDelegate ChangeStdFreigabeEvent;
        /// <summary>
        /// A separate event from ChangeStd, so handlers can react to release changes alone.
        /// </summary>
        public static void ChangeStdFreigabe(BDEModel.std item)
        {
            ChangeStdFreigabeEvent?.Invoke(item);
        }

        public delegate void ChangeStandortDelegate(int perId, int standortId);

        public static event ChangeStandortDelegate ChangeStandortEvent;
        /// <summary>
        /// Passes only the two ids; handlers must look up the person and location themselves.
        /// </summary>
        public static void ChangeStandort(int perId, int standortId)
        {
            ChangeStandortEvent?.Invoke(perId, standortId);
        }

        public delegate void NewPersonalDelegate(BDEModel.per p);

        public static event NewPersonalDelegate NewPersonalEvent;
        public static void NewPersonal(BDEModel.per p)
        {
            NewPersonalEvent?.Invoke(p);
        }

        public delegate void DeletePersonalDelegate(int perId);

        public static event DeletePersonalDelegate DeletePersonalEvent;
        /// <summary>
        /// Like DeleteStd, personnel deletion passes only the id.
        /// </summary>
        public static void DeletePersonal(int perId)
        {
            DeletePersonalEvent?.Invoke(perId);
        }

        public delegate void ChangePersonalNameDelegate(int adrId, string vorname, string nachname);

        public static event ChangePersonalNameDelegate ChangePersonalNameEvent;
        /// <summary>
        /// Keyed by adrId rather than perId, unlike the other personnel events here.
        /// </summary>
        public static void ChangePersonalName(int adrId, string vorname, string nachname)
        {
            ChangePersonalNameEvent?.Invoke(adrId, vorname, nachname);
        }

        public delegate void ChangePersonalNrDelegate(int perId, int perNr);

        public static event ChangePersonalNrDelegate ChangePersonalNrEvent;
        /// <summary>
        /// Passes the person id and the new number only.
        /// </summary>
        public static void ChangePersonalNr(int perId, int perNr)
        {
            ChangePersonalNrEvent?.Invoke(perId, perNr);
        }
        
        public delegate void ChangeProjektAdressenDelegate(int projId);

        public static event ChangeProjektAdressenDelegate ChangeProjektAdressenEvent;
        /// <summary>
        /// Signals only which project's addresses changed; handlers reload the details.
        /// </summary>
        public static void ChangeProjektAdressen(int projId)
        {
            ChangeProjektAdressenEvent?.Invoke(projId);
        }

        public delegate void ChangePerregDelegate(BDEModel.perreg p, int perregId, int perId, bool insert);
        
        public static event ChangePerregDelegate ChangePerregEvent;
        /// <summary>
        /// Passes the entity together with its id and the person id, plus the insert flag.
        /// </summary>
        public static void ChangePerreg(BDEModel.perreg p, int perregId, int perId, bool insert)
        {
            ChangePerregEvent?.Invoke(p, perregId, perId, insert);
        }
        
        /// <summary>
        /// The only delegate in this hub that returns a value.
        /// </summary>
        public delegate int CreateTempTeilprojektDelegate(OutlookBarActions action, string name, int statusId);
        
        public static event CreateTempTeilprojektDelegate CreateTempTeilprojektEvent;
        public static int CreateTempTeilprojekt(OutlookBarActions action, string name, int statusId)
        {
            // With no subscribers the result is 0. With several, a multicast delegate returns only
            // the value of the last handler invoked, so the return values of earlier handlers are
            // discarded.
            return CreateTempTeilprojektEvent?.Invoke(action, name, statusId) ?? 0;
        }
        
        public delegate void DeleteMobilienDelegate(int id);

        public static event DeleteMobilienDelegate DeleteMobilienEvent;
        public static void DeleteMobilien(int id)
        {
            DeleteMobilienEvent?.Invoke(id);
        }
        
        public delegate void ChangeMobilienDelegate(BDEModel.mobilie m, string name, string einheit);

        public static event ChangeMobilienDelegate ChangeMobilienEvent;
        /// <summary>
        /// The name and unit are passed separately from the entity, as given by the caller.
        /// </summary>
        public static void ChangeMobilien(BDEModel.mobilie m, string name, string einheit)
        {
            ChangeMobilienEvent?.Invoke(m, name, einheit);
        }
        
        public delegate void ChangeKundenNameDelegate(BDEModel.v_projekteInPanelbar proj);

        public static event ChangeKundenNameDelegate ChangeKundenNameEvent;
        /// <summary>
        /// Carries a row of the project panel view rather than a proj entity.
        /// </summary>
        public static void ChangeKundenName(BDEModel.v_projekteInPanelbar proj)
        {
            ChangeKundenNameEvent?.Invoke(proj);
        }
        
        public delegate void NewKursDelegate(BDEModel.kurs newKurs);

        public static event NewKursDelegate NewKursEvent;
        /// <summary>
        /// Raised with the new course entity only; there is no change or delete counterpart here.
        /// </summary>
        public static void NewKurs(BDEModel.kurs newKurs)
        {
            NewKursEvent?.Invoke(newKurs);
        }
        
        public delegate void AbnehmerartikelPreisChangedDelegate(int artId);

        public static event AbnehmerartikelPreisChangedDelegate AbnehmerartikelPreisChangedEvent;
        public static void AbnehmerartikelPreisChanged(int artId)
        {
            AbnehmerartikelPreisChangedEvent?.Invoke(artId);
        }

        public delegate void UpdateGuiTeilprojektStatusDelegate(int projstruktId, int getAuftragStatusGeschlossenId, string auftragStatusGeschlossen);

        public static event UpdateGuiTeilprojektStatusDelegate UpdateGuiTeilprojektStatusEvent;
        /// <summary>
        /// Forwards the structure id with a status id and name as given; nothing here checks that
        /// they match.
        /// </summary>
        public static void UpdateGuiTeilprojektStatus(int projstruktId, int statusId, string statusName)
        {
            UpdateGuiTeilprojektStatusEvent?.Invoke(projstruktId, statusId, statusName);
        }
        
        public delegate void ChangeKreditorHeadStatusDelegate(BDEModel.kreditorhead item);

        public static event ChangeKreditorHeadStatusDelegate ChangeKreditorHeadStatusEvent;

        public static void ChangeKreditorHeadStatus(BDEModel.kreditorhead item)
        {
            ChangeKreditorHeadStatusEvent?.Invoke(item);
        }
        
        public delegate void TerminNewDelegate(int projId);

        public static event TerminNewDelegate TerminNewEvent;
        /// <summary>
        /// Both appointment events pass only the project id.
        /// </summary>
        public static void TerminNew(int projId)
        {
            TerminNewEvent?.Invoke(projId);
        }

        public delegate void TerminDeletedDelegate(int projId);

        public static event TerminNewDelegate TerminDeletedEvent;
        public static void TerminDeleted(int projId)
        {
            TerminDeletedEvent?.Invoke(projId);
        }
        
        public delegate void NewPdfDokDelegate();

        public static event NewPdfDokDelegate NewPdfDokEvent;
        /// <summary>
        /// Carries no data; handlers must fetch whatever they need themselves.
        /// </summary>
        public static void NewPdfDok()
        {
            NewPdfDokEvent?.Invoke();
        }
        
        public delegate void ChangeRechnungsadresseDelegate(int adrId, BDEModel.adr a);

        public static event ChangeRechnungsadresseDelegate ChangeRechnungsadresseEvent;
        /// <summary>
        /// Passes the address id and the address entity side by side, forwarded unchanged.
        /// </summary>
        public static void ChangeRechnungsadresse(int adrId, BDEModel.adr a)
        {
            ChangeRechnungsadresseEvent?.Invoke(adrId, a);
        }
        
        public delegate void ChangeAdrBemerkungDelegate(BDEModel.adr a);

        public static event ChangeAdrBemerkungDelegate ChangeAdrBemerkungEvent;
        public static void ChangeAdrBemerkung(BDEModel.adr a)
        {
            ChangeAdrBemerkungEvent?.Invoke(a);
        }

        public delegate void UpdateProjektstruktTreeNameDelegate(int projId, int projStruktId, string newName);
        public static event UpdateProjektstruktTreeNameDelegate UpdateProjektstruktTreeNameEvent;
        /// <summary>
        /// Unlike ChangeProjektStruktName, no old name is supplied, only the ids and the new name.
        /// </summary>
        public static void UpdateProjstruktTreeName(int projId, int projStruktId, string newName)
        {
            UpdateProjektstruktTreeNameEvent?.Invoke(projId, projStruktId, newName);
        }
    }
}
