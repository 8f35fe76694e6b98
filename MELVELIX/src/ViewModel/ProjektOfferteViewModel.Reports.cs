/*
 * Builds, saves or prints and archives PDF reports for the current project part, and opens list
 * previews. CreateOfferteReport collects the related parts by status, passes them with the
 * template into the header, article and Nachtrag data sources, and loads these first because the
 * payment slip values must exist before Print.EinzahlungsscheinErzeugen runs. It then sizes the
 * margins and the header and footer sections, writes the PDF path onto the dok record under
 * TableLock.dok_lock, and stores the document in SharePoint or the database. PreviewAkontoReport
 * follows the same path for an Akonto report, adds a print menu entry for a new one and shows the
 * window. The preview methods pass a list type and file name to PreviewArtikelListe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.ViewModel
{
  public partial class ProjektOfferteViewModel : BaseViewModel
  {
    #region Report  
   
    /// <summary>
    /// On failure reportWindow comes back null and filename empty; save chooses between writing the
    /// PDF to filename and sending the report to the printer.
    /// </summary>
    public void CreateOfferteReport(int dokvorlageId, bool mahnung, int? dokId, out ReportWindow reportWindow, out string filename, bool save, bool changeRechnungsDate)
    {
        // First() throws if no template has this id, so the caller must pass an existing
        // dokvorlageId.
        dokvorlage dokvorlage = DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == dokvorlageId).First();
        List<projstrukt> allParts;
        // hole alle Nachträge
        if (_projektTypSys == "offertstatus")
        {
          // In offer mode only active child parts are taken; otherwise parts with status Absage,
          // Aktiv or Auftrag are excluded. Both lists are sorted by name.
          allParts = DBService.BDE.projstrukt.Where(o => o.projstrukt_idfrom == ProjstruktId && o.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId()).OrderBy(o => o.projstrukt_name).ToList();
        }
        else
        {
          allParts = DBService.BDE.projstrukt.Where(o => o.projstrukt_idfrom == ProjstruktId && o.txt_projstatus_id != TableTxt.GetOfferteStatusAbsageId() && o.txt_projstatus_id != TableTxt.GetOfferteStatusAktivId() && o.txt_projstatus_id != TableTxt.GetOfferteStatusAuftragId()).OrderBy(o => o.projstrukt_name).ToList();

        }
        // Remove Mehrkostenteilprojekt and Minderkostentilprojekt
        foreach (projstrukt ps in allParts.ToList())
        {
          // Iterating over a ToList copy allows removing from allParts inside the loop; a part is
          // dropped if any article points to it as its Nachtrag with item type 13.
          if (DBService.BDE.projartikel.FirstOrDefault(p => p.projstrukt_id_nachtrag == ps.projstrukt_id && p.projartikel_itemtype == 13) != null)
            allParts.Remove(ps);
        }
        OfferteHeaderDataSource.ProjId = _projekt_id;
        OfferteHeaderDataSource.ProjNr = _projNr;
        OfferteHeaderDataSource.ProjstruktId = ProjstruktId;
        OfferteHeaderDataSource.Nachtrag = allParts;
        OfferteHeaderDataSource.Dokvorlage = dokvorlage;
        OfferteHeaderDataSource.DokId = dokId;
        OfferteHeaderDataSource.Mahnung = mahnung;
        OfferteHeaderDataSource.Währung = _währung;

        // When the header load fails nothing else is loaded, and both out values are set before
        // returning.
        bool created = OfferteHeaderDataSource.LoadReport(changeRechnungsDate, false);
        if (!created)
        {
          reportWindow = null;
          filename = "";
          return;
        }

        // Artikelliste anspringen
        Utils.OfferteReportSource = new OfferteArtikelDataSource
        {
          ProjId = _projekt_id,
          ProjStruktId = ProjstruktId,
          Dokvorlage = dokvorlage,
          ShowAusmass = ShowAusmass
        };

        // Schleife für subs nicht verwenden, weil diese einzeln aufgerufen werden wenn der Benutzer weiter klickt.
        // nur Artikelliste anspringen, um die Setups zu holen

        Utils.OfferteReportSource.LoadReport(_währung, false);

        // NachtragDataSource gets the same filtered part list as the header, so both reports show
        // the same Nachträge.
        NachtragDataSource.ProjId = _projekt_id;
        NachtragDataSource.ProjstruktId = ProjstruktId;
        NachtragDataSource.Nachtrag = allParts;
        NachtragDataSource.Dokvorlage = dokvorlage;
        NachtragDataSource.LoadReport();

        Utils.OfferteSubreportSource = new OfferteArtikelDataSource
        {
          ProjId = _projekt_id,
          ProjStruktId = ProjstruktId,
          Nachtrag = allParts,
          Dokvorlage = dokvorlage,
          ShowAusmass = ShowAusmass
        };

        // zuerst alle subreports anspringen damit Vars für den Einzahlschein gefüllt werden
        Utils.OfferteSubreportSource.LoadReport(_währung, false);

        // Print reads its values from the header data source, so it must be filled after the loads
        // above.
        reportWindow = new ReportWindow();
        Print.RepViewer = reportWindow.RepViewer;
        // The all-pages and payment slip options are only shown for orders, not for offers.
        Print.IsAllVisible = _projektTypSys == "auftragstatus";
        Print.IsEzVisible = _projektTypSys == "auftragstatus";
        Print.Titel = OfferteHeaderDataSource.TeilprojektName;
        Print.Dok = OfferteHeaderDataSource.Dok;
        Print.AdrId = OfferteHeaderDataSource.AdrId;
        Print.MandantId = OfferteHeaderDataSource.MandantId;
        Print.KundenName = OfferteHeaderDataSource.KundenAdresse;
        Print.Auftrag = OfferteHeaderDataSource.TeilprojektName;
        Print.QrName = OfferteHeaderDataSource.QrName;
        Print.QrStrasse = OfferteHeaderDataSource.QrStrasse;
        Print.QrPlz = OfferteHeaderDataSource.QrPlz;
        Print.QrOrt = OfferteHeaderDataSource.QrOrt;
        Print.QrZahlbarBis = OfferteHeaderDataSource.QrZahlbarBis;

        // Must run after all data sources are loaded, because the subreport loads fill the values
        // for the payment slip.
        Print.EinzahlungsscheinErzeugen(false, false);

        OfferteHeaderReport offerteReport = new OfferteHeaderReport();

        // MargineLeft

        int left = 16;
        // Left and right margins always add up to 25 mm; a template left margin of 20 gives right
        // 5, the default gives 16 and 9.
        int right = 25 - left;
        if (OfferteHeaderDataSource.Dokvorlage.dokvorlage_leftMargin != null)
        {
          left = OfferteHeaderDataSource.Dokvorlage.dokvorlage_leftMargin.Value;
          right = 25 - left;
        }

        offerteReport.PageSettings.Margins.Left = Unit.Mm(left);
        offerteReport.PageSettings.Margins.Right = Unit.Mm(right);

        reportWindow.SetReportDocument(offerteReport);

        // Wasserzeichen
        SetWatermark(offerteReport, dokvorlage.dokvorlage_watermarkPic, dokvorlage.dokvorlage_watermarkOpacity ?? 0.5d);

        // Header und Footer

        double headerHeight = 0;
        // With no header image the header section gets height 0.
        if (OfferteHeaderDataSource.HeaderImage != null)
          headerHeight = OfferteHeaderDataSource.HeaderImage.Height;
        ((PageHeaderSection)((ReportItemBase)offerteReport).Items["pageHeaderSection1"]).Height = new Unit(headerHeight);

        // The footer is at least 12 and the section is capped at 32; a 40-high footer image gives
        // a section height of 32.
        double footerHeight = 12;
        if (OfferteHeaderDataSource.FooterImage != null && OfferteHeaderDataSource.FooterImage.Height > 12)
          footerHeight = OfferteHeaderDataSource.FooterImage.Height;
        ((PageFooterSection)((ReportItemBase)offerteReport).Items["pageFooterSection1"]).Height = new Unit(Math.Min(32, footerHeight));

        // Only false when there is no header and the footer stays at 12; otherwise the detail
        // section shrinks by header plus footer, where the footer value is not capped at 32, so 0
        // plus 40 shrinks it by 40.
        if (headerHeight+footerHeight>12)
          ((DetailSection)((ReportItemBase)offerteReport).Items["detail"]).Height = ((DetailSection)((ReportItemBase)offerteReport).Items["detail"]).Height - new Unit(headerHeight + footerHeight);


        // Without a Dok, filename stays the bare temp folder path.
        filename = System.IO.Path.GetTempPath();
        // The lock serializes writing the path onto the dok record and saving it, because other
        // code updates dok rows under the same lock.
        lock (TableLock.dok_lock)
        {
          if (OfferteHeaderDataSource.Dok != null)
          {
            filename = System.IO.Path.Combine(filename, OfferteHeaderDataSource.Dok.dok_name + ".pdf");
            OfferteHeaderDataSource.Dok.dok_sharepointVorlage = filename;
            DBService.BDE.UpdateObject(OfferteHeaderDataSource.Dok);
            DBService.BDE.SaveChanges();
          }
        }
        if (save)
          Utils.SaveReport(offerteReport, filename);
        else
          Utils.PrintReport(offerteReport);

        // Only a report with a Dok is archived, in SharePoint when that is configured, otherwise
        // in the database.
        if (OfferteHeaderDataSource.Dok != null)
        {
          if (TableTxt.IsSharePoint())
            Sharepoint.InsertProjDoks(new List<dok>() { OfferteHeaderDataSource.Dok }, false, false);
          else
            DbDokument.InsertProjDokIntoDB(new List<dok>() { OfferteHeaderDataSource.Dok }, false);
        }
      }

    /// <summary>
    /// With id null a new Akonto is created from an amount the user types in; with an id the
    /// existing document is loaded and the amount stays 0.
    /// </summary>
    public void PreviewAkontoReport(int dokvorlageId, int? id, bool changeRechnungsDate)
    {
      try
      {
      double akontoBetrag = 0;
      if (id == null)
      {
        string result = "";
        // Cancelling the input returns before anything is loaded.
        if (!BDEMessage.ShowInput("BDE", "Bitte geben Sie den gewünschten Akontobetrag inkl. MwSt. ein:", "Übernehmen", "Abbrechen", ref result))
          return;
        // double.TryParse uses the current culture, so the decimal separator follows the system
        // settings.
        if (!double.TryParse(result, out akontoBetrag))
        {
          BDEMessage.ShowError("Bitte geben Sie einen gültigen Akontowert ein.");
          return;
        }
      }

      BusyIndicator.SetBusy();

        // FirstOrDefault may give null here, which is why the margin code checks Dokvorlage for
        // null.
        dokvorlage dokvorlage = DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == dokvorlageId).FirstOrDefault();

      AkontoDataSource.ProjId = _projekt_id;
      AkontoDataSource.ProjstruktId = ProjstruktId;
      AkontoDataSource.Dokvorlage = dokvorlage;
      AkontoDataSource.DokId = id;
      AkontoDataSource.AkontoBetrag = akontoBetrag;

      // AkontoReport laden für Einzahlschein (rechte Margin)
      bool created = AkontoDataSource.LoadReport();
      // A failed load returns without a message.
      if (!created)
        return;

      ReportWindow reportWindow = new ReportWindow();
      Print.RepViewer = reportWindow.RepViewer;
      // Unlike offers, the payment slip options are always shown for Akonto reports.
      Print.IsAllVisible = true;
      Print.IsEzVisible = true;

      Print.Titel = AkontoDataSource.TeilprojektName;
      Print.Dok = AkontoDataSource.Dok;
      Print.AdrId = AkontoDataSource.AdrId;
      Print.MandantId = AkontoDataSource.MandantId;
      Print.KundenName = AkontoDataSource.KundenAdresse;
      Print.Auftrag = AkontoDataSource.TeilprojektName;
      Print.QrName = AkontoDataSource.QrName;
      Print.QrStrasse = AkontoDataSource.QrStrasse;
      Print.QrPlz = AkontoDataSource.QrPlz;
      Print.QrOrt = AkontoDataSource.QrOrt;
      Print.QrZahlbarBis = AkontoDataSource.QrZahlbarBis;

      Print.EinzahlungsscheinErzeugen(false, false);
      
      AkontoReport akontoReport = new AkontoReport();

      // MargineLeft
      int left = 16;
      int right = 25 - left;
      if (AkontoDataSource.Dokvorlage != null && AkontoDataSource.Dokvorlage.dokvorlage_leftMargin != null)
      {
        left = AkontoDataSource.Dokvorlage.dokvorlage_leftMargin.Value;
        right = 25 - left;
      }
      akontoReport.PageSettings.Margins.Left = Unit.Mm(left);
      akontoReport.PageSettings.Margins.Right = Unit.Mm(right);

      reportWindow.SetReportDocument(akontoReport);

      // Header und Footer

      double headerHeight = 0;
      // Header and footer heights come from the images held by OfferteHeaderDataSource, and the
      // footer height is not capped here.
      if (OfferteHeaderDataSource.HeaderImage != null)
        headerHeight = OfferteHeaderDataSource.HeaderImage.Height;
      ((PageHeaderSection)((ReportItemBase)akontoReport).Items["pageHeaderSection1"]).Height = new Unit(headerHeight);

      double footerHeight = 12;
      if (OfferteHeaderDataSource.FooterImage != null && OfferteHeaderDataSource.FooterImage.Height > 12)
        footerHeight = OfferteHeaderDataSource.FooterImage.Height;
      ((PageFooterSection)((ReportItemBase)akontoReport).Items["pageFooterSection1"]).Height = new Unit(footerHeight);

      if (headerHeight + footerHeight > 12)
        ((DetailSection)((ReportItemBase)akontoReport).Items["detail"]).Height = ((DetailSection)((ReportItemBase)akontoReport).Items["detail"]).Height - new Unit(headerHeight + footerHeight);

      string filename = System.IO.Path.GetTempPath();
      // Writing the path onto the dok record and saving it keeps the document findable for
      // Utils.SaveReport.
      lock (TableLock.dok_lock)
      {
        if (AkontoDataSource.Dok != null)
        {
          filename = System.IO.Path.Combine(filename, AkontoDataSource.Dok.dok_name + ".pdf");
          AkontoDataSource.Dok.dok_sharepointVorlage = filename;
          // Damit das Dok gefunden wird. Wird in Utils.SaveReport benötigt
          DBService.BDE.UpdateObject(AkontoDataSource.Dok);
          DBService.BDE.SaveChanges();
        }
      }
      // The Akonto report is always saved to filename, never sent straight to the printer.
      Utils.SaveReport(akontoReport, filename);

      if (AkontoDataSource.Dok != null)
      {
        if (TableTxt.IsSharePoint())
          Sharepoint.InsertProjDoks(new List<dok>() { AkontoDataSource.Dok }, false, false);
        else
          DbDokument.InsertProjDokIntoDB(new List<dok>() { AkontoDataSource.Dok }, false);

        // For a new Akonto, an entry labeled with the invoice date, such as 05.03.2024, is
        // inserted before the last subitem of the first print menu and given its own submenu.
        if (id == null)
        {
          ContextMenuItem menuItem = new ContextMenuItem { Text = string.Format("{0:dd.MM.yyyy}", AkontoDataSource.Dok.dok_rechnungsDatum), Action = Constants.ContextMenuActions.PrintAkonto_Date, Id = AkontoDataSource.Dok.dok_id, Data = AkontoDataSource.Dok };
          PrintMenu[0].SubItems.Insert(PrintMenu[0].SubItems.Count - 1, menuItem);
          // SubMenu aktualisieren
          InitPrintMenu(menuItem, TableTxt.GetAkontoDokId(), Constants.ContextMenuActions.PrintAkonto_ShowAkonto, _isPrintable);
        }
      }

      // These Utils values are set before the dialog opens so the window can send the file saved
      // above.
      Utils.SendProjId = _projekt_id;
      Utils.SendEz = true;
      Utils.SendDateiName = "Akkontozahlungen";
      Utils.ReportFileName = filename;

      reportWindow.ShowDialog();
    }
    catch (Exception ex)
    {
      // Any error during input, loading, saving or archiving ends here and is shown to the user.
      BDEMessage.ShowError("Fehler bei der Reporterstellung", ex);
    }

    }

    #endregion

    #region Preview 

    /// <summary>
    /// Each preview passes a list type and the file name used for the list.
    /// </summary>
    public void PreviewBestelllisteNummer()
    {
      PreviewArtikelListe(Constants.Artikelliste.Artikelnummer, "Bestellliste");
    }

    public void PreviewBestelllisteId()
    {
      PreviewArtikelListe(Constants.Artikelliste.AlleArtikel, "Bestellliste");
    }

    public void PreviewFremdmaterial()
    {
      PreviewArtikelListe(Constants.Artikelliste.Fremdmaterial, "Fremdmaterial");
    }

    #endregion

  }
}
