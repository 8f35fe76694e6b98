/*
 * Gives the client typed access to a remote data service through the WCF Data Services client
 * library. BDEEntities wraps one DataServiceContext bound to a service root. Each query property
 * builds a DataServiceQuery for the entity set named by its string, and each AddTo method hands
 * the given object to AddObject so the context tracks it for insertion. No request leaves the
 * client until a query is enumerated or executed, or until SaveChanges runs on the context, so
 * callers add objects first and save afterwards. The four result classes below raise
 * PropertyChanged in every setter, which lets bound views refresh when a value changes.
 */
namespace BDEModel
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Client;

    /// <summary>
    /// All state lives in the DataServiceContext base, and every query and AddTo call made through
    /// one instance shares it: tracked objects, merge behaviour and credentials. Objects read
    /// through one instance and added through another are tracked separately and saved separately.
    /// </summary>
    public class BDEEntities : DataServiceContext
    {
        /// <summary>
        /// Each entity set below is addressed under this root by its set name. Nothing is sent
        /// while constructing, so a wrong or unreachable root only shows up on the first query or
        /// save.
        /// </summary>
        public BDEEntities(Uri serviceRoot) : base(serviceRoot) { }

        /// <summary>
        /// Every read of the property calls CreateQuery again and builds a fresh query, so a filter
        /// composed on one read does not carry over to the next, and the request runs only when the
        /// query is enumerated or executed. The string becomes part of the request address, so it
        /// must equal the set name the service exposes; the property name itself could differ
        /// without effect.
        /// </summary>
        public DataServiceQuery<abzug> abzug => this.CreateQuery<abzug>("abzug");
        public DataServiceQuery<addressdok> addressdok => this.CreateQuery<addressdok>("addressdok");
        public DataServiceQuery<addressdokimage> addressdokimage => this.CreateQuery<addressdokimage>("addressdokimage");
        public DataServiceQuery<adr> adr => this.CreateQuery<adr>("adr");
        public DataServiceQuery<adr_kat> adr_kat => this.CreateQuery<adr_kat>("adr_kat");
        public DataServiceQuery<adrtyp> adrtyp => this.CreateQuery<adrtyp>("adrtyp");
        public DataServiceQuery<art> art => this.CreateQuery<art>("art");
        public DataServiceQuery<buchfile> buchfile => this.CreateQuery<buchfile>("buchfile");
        public DataServiceQuery<buchhaltung> buchhaltung => this.CreateQuery<buchhaltung>("buchhaltung");
        public DataServiceQuery<buchvalue> buchvalue => this.CreateQuery<buchvalue>("buchvalue");
        public DataServiceQuery<dok> dok => this.CreateQuery<dok>("dok");
        public DataServiceQuery<dokimage> dokimage => this.CreateQuery<dokimage>("dokimage");
        public DataServiceQuery<doktemplate> doktemplate => this.CreateQuery<doktemplate>("doktemplate");
        public DataServiceQuery<dokvorlage> dokvorlage => this.CreateQuery<dokvorlage>("dokvorlage");
        public DataServiceQuery<fahrzeug> fahrzeug => this.CreateQuery<fahrzeug>("fahrzeug");
        public DataServiceQuery<favoriten> favoriten => this.CreateQuery<favoriten>("favoriten");
        public DataServiceQuery<kat> kat => this.CreateQuery<kat>("kat");
        public DataServiceQuery<kreditor> kreditor => this.CreateQuery<kreditor>("kreditor");
        public DataServiceQuery<kreditorhead> kreditorhead => this.CreateQuery<kreditorhead>("kreditorhead");
        public DataServiceQuery<kurs> kurs => this.CreateQuery<kurs>("kurs");
        public DataServiceQuery<letzteprojekte> letzteprojekte => this.CreateQuery<letzteprojekte>("letzteprojekte");
        public DataServiceQuery<lohngruppe> lohngruppe => this.CreateQuery<lohngruppe>("lohngruppe");
        public DataServiceQuery<mandant> mandant => this.CreateQuery<mandant>("mandant");
        public DataServiceQuery<mobilie> mobilie => this.CreateQuery<mobilie>("mobilie");
        public DataServiceQuery<mobilienberechtigung> mobilienberechtigung => this.CreateQuery<mobilienberechtigung>("mobilienberechtigung");
        public DataServiceQuery<mwst> mwst => this.CreateQuery<mwst>("mwst");
        public DataServiceQuery<mwsthead> mwsthead => this.CreateQuery<mwsthead>("mwsthead");
        public DataServiceQuery<pdfdok> pdfdok => this.CreateQuery<pdfdok>("pdfdok");
        public DataServiceQuery<pdfdokimage> pdfdokimage => this.CreateQuery<pdfdokimage>("pdfdokimage");
        public DataServiceQuery<per> per => this.CreateQuery<per>("per");
        public DataServiceQuery<perdok> perdok => this.CreateQuery<perdok>("perdok");
        public DataServiceQuery<perjahr> perjahr => this.CreateQuery<perjahr>("perjahr");
        public DataServiceQuery<perreg> perreg => this.CreateQuery<perreg>("perreg");
        public DataServiceQuery<preis> preis => this.CreateQuery<preis>("preis");
        public DataServiceQuery<profile> profile => this.CreateQuery<profile>("profile");
        public DataServiceQuery<proj> proj => this.CreateQuery<proj>("proj");
        public DataServiceQuery<projadr> projadr => this.CreateQuery<projadr>("projadr");
        public DataServiceQuery<projartikel> projartikel => this.CreateQuery<projartikel>("projartikel");
        public DataServiceQuery<projektleiteradr> projektleiteradr => this.CreateQuery<projektleiteradr>("projektleiteradr");
        public DataServiceQuery<projplan> projplan => this.CreateQuery<projplan>("projplan");
        public DataServiceQuery<projstrukt> projstrukt => this.CreateQuery<projstrukt>("projstrukt");
        public DataServiceQuery<rabatt> rabatt => this.CreateQuery<rabatt>("rabatt");
        public DataServiceQuery<rabattitem> rabattitem => this.CreateQuery<rabattitem>("rabattitem");
        public DataServiceQuery<sollstunden> sollstunden => this.CreateQuery<sollstunden>("sollstunden");
        public DataServiceQuery<standort> standort => this.CreateQuery<standort>("standort");
        public DataServiceQuery<std> std => this.CreateQuery<std>("std");
        public DataServiceQuery<stdpt> stdpt => this.CreateQuery<stdpt>("stdpt");
        public DataServiceQuery<stueckliste> stueckliste => this.CreateQuery<stueckliste>("stueckliste");
        public DataServiceQuery<stuecklisteEinteilung> stuecklisteEinteilung => this.CreateQuery<stuecklisteEinteilung>("stuecklisteEinteilung");
        public DataServiceQuery<stuecklistehead> stuecklistehead => this.CreateQuery<stuecklistehead>("stuecklistehead");
        public DataServiceQuery<tempma> tempma => this.CreateQuery<tempma>("tempma");
        public DataServiceQuery<tempmatage> tempmatage => this.CreateQuery<tempmatage>("tempmatage");
        public DataServiceQuery<termin> termin => this.CreateQuery<termin>("termin");
        public DataServiceQuery<terminplantask> terminplantask => this.CreateQuery<terminplantask>("terminplantask");
        public DataServiceQuery<ticket> ticket => this.CreateQuery<ticket>("ticket");
        public DataServiceQuery<txt> txt => this.CreateQuery<txt>("txt");
        public DataServiceQuery<user> user => this.CreateQuery<user>("user");
        /// <summary>
        /// From here the v_ sets have no typed AddTo method below, so this class offers them for
        /// reading only. adrtyp, version and versioninfo are read-only here in the same way.
        /// </summary>
        public DataServiceQuery<v_JahresStd> v_JahresStd => this.CreateQuery<v_JahresStd>("v_JahresStd");
        public DataServiceQuery<v_abzug> v_abzug => this.CreateQuery<v_abzug>("v_abzug");
        public DataServiceQuery<v_adressprojekte> v_adressprojekte => this.CreateQuery<v_adressprojekte>("v_adressprojekte");
        public DataServiceQuery<v_checkdeleteprojstrukt> v_checkdeleteprojstrukt => this.CreateQuery<v_checkdeleteprojstrukt>("v_checkdeleteprojstrukt");
        public DataServiceQuery<v_createStueckliste> v_createStueckliste => this.CreateQuery<v_createStueckliste>("v_createStueckliste");
        public DataServiceQuery<v_date> v_date => this.CreateQuery<v_date>("v_date");
        public DataServiceQuery<v_dok> v_dok => this.CreateQuery<v_dok>("v_dok");
        public DataServiceQuery<v_favoriten> v_favoriten => this.CreateQuery<v_favoriten>("v_favoriten");
        public DataServiceQuery<v_kostenAufuOff> v_kostenAufuOff => this.CreateQuery<v_kostenAufuOff>("v_kostenAufuOff");
        public DataServiceQuery<v_kreditor> v_kreditor => this.CreateQuery<v_kreditor>("v_kreditor");
        public DataServiceQuery<v_kreditorcheck> v_kreditorcheck => this.CreateQuery<v_kreditorcheck>("v_kreditorcheck");
        public DataServiceQuery<v_kundeNameHelp> v_kundeNameHelp => this.CreateQuery<v_kundeNameHelp>("v_kundeNameHelp");
        public DataServiceQuery<v_kundenUmsatz> v_kundenUmsatz => this.CreateQuery<v_kundenUmsatz>("v_kundenUmsatz");
        public DataServiceQuery<v_kursMax> v_kursMax => this.CreateQuery<v_kursMax>("v_kursMax");
        public DataServiceQuery<v_leistungsdatum> v_leistungsdatum => this.CreateQuery<v_leistungsdatum>("v_leistungsdatum");
        public DataServiceQuery<v_mobilie> v_mobilie => this.CreateQuery<v_mobilie>("v_mobilie");
        public DataServiceQuery<v_mobilienberechtigung> v_mobilienberechtigung => this.CreateQuery<v_mobilienberechtigung>("v_mobilienberechtigung");
        public DataServiceQuery<v_moveKreditor> v_moveKreditor => this.CreateQuery<v_moveKreditor>("v_moveKreditor");
        public DataServiceQuery<v_newPerNr> v_newPerNr => this.CreateQuery<v_newPerNr>("v_newPerNr");
        public DataServiceQuery<v_per> v_per => this.CreateQuery<v_per>("v_per");
        public DataServiceQuery<v_perPensum> v_perPensum => this.CreateQuery<v_perPensum>("v_perPensum");
        public DataServiceQuery<v_perjahr> v_perjahr => this.CreateQuery<v_perjahr>("v_perjahr");
        public DataServiceQuery<v_personalAktiv> v_personalAktiv => this.CreateQuery<v_personalAktiv>("v_personalAktiv");
        public DataServiceQuery<v_personalStunden> v_personalStunden => this.CreateQuery<v_personalStunden>("v_personalStunden");
        public DataServiceQuery<v_produktivMit> v_produktivMit => this.CreateQuery<v_produktivMit>("v_produktivMit");
        public DataServiceQuery<v_produktivUbs> v_produktivUbs => this.CreateQuery<v_produktivUbs>("v_produktivUbs");
        public DataServiceQuery<v_projab> v_projab => this.CreateQuery<v_projab>("v_projab");
        public DataServiceQuery<v_projab_alle> v_projab_alle => this.CreateQuery<v_projab_alle>("v_projab_alle");
        public DataServiceQuery<v_projadr> v_projadr => this.CreateQuery<v_projadr>("v_projadr");
        public DataServiceQuery<v_projadrfilter> v_projadrfilter => this.CreateQuery<v_projadrfilter>("v_projadrfilter");
        public DataServiceQuery<v_projartikel> v_projartikel => this.CreateQuery<v_projartikel>("v_projartikel");
        public DataServiceQuery<v_projektEmail> v_projektEmail => this.CreateQuery<v_projektEmail>("v_projektEmail");
        public DataServiceQuery<v_projektName> v_projektName => this.CreateQuery<v_projektName>("v_projektName");
        public DataServiceQuery<v_projektTemplateValues> v_projektTemplateValues => this.CreateQuery<v_projektTemplateValues>("v_projektTemplateValues");
        public DataServiceQuery<v_projektartikelUsed> v_projektartikelUsed => this.CreateQuery<v_projektartikelUsed>("v_projektartikelUsed");
        public DataServiceQuery<v_projekteInPanelbar> v_projekteInPanelbar => this.CreateQuery<v_projekteInPanelbar>("v_projekteInPanelbar");
        public DataServiceQuery<v_projektleiterHelp> v_projektleiterHelp => this.CreateQuery<v_projektleiterHelp>("v_projektleiterHelp");
        public DataServiceQuery<v_projnumber> v_projnumber => this.CreateQuery<v_projnumber>("v_projnumber");
        public DataServiceQuery<v_projrabatt> v_projrabatt => this.CreateQuery<v_projrabatt>("v_projrabatt");
        public DataServiceQuery<v_rechnung> v_rechnung => this.CreateQuery<v_rechnung>("v_rechnung");
        public DataServiceQuery<v_spesen> v_spesen => this.CreateQuery<v_spesen>("v_spesen");
        public DataServiceQuery<v_spesenReport> v_spesenReport => this.CreateQuery<v_spesenReport>("v_spesenReport");
        public DataServiceQuery<v_std> v_std => this.CreateQuery<v_std>("v_std");
        public DataServiceQuery<v_stdTabSperre> v_stdTabSperre => this.CreateQuery<v_stdTabSperre>("v_stdTabSperre");
        public DataServiceQuery<v_std_alle> v_std_alle => this.CreateQuery<v_std_alle>("v_std_alle");
        public DataServiceQuery<v_stdpm> v_stdpm => this.CreateQuery<v_stdpm>("v_stdpm");
        public DataServiceQuery<v_stueckliste> v_stueckliste => this.CreateQuery<v_stueckliste>("v_stueckliste");
        public DataServiceQuery<v_stuecklisteEinteilung> v_stuecklisteEinteilung => this.CreateQuery<v_stuecklisteEinteilung>("v_stuecklisteEinteilung");
        public DataServiceQuery<v_stundencheckAlle> v_stundencheckAlle => this.CreateQuery<v_stundencheckAlle>("v_stundencheckAlle");
        public DataServiceQuery<v_stundenerfProj> v_stundenerfProj => this.CreateQuery<v_stundenerfProj>("v_stundenerfProj");
        public DataServiceQuery<v_stundenerfProjDatum> v_stundenerfProjDatum => this.CreateQuery<v_stundenerfProjDatum>("v_stundenerfProjDatum");
        public DataServiceQuery<v_summeRegieArtikel> v_summeRegieArtikel => this.CreateQuery<v_summeRegieArtikel>("v_summeRegieArtikel");
        public DataServiceQuery<v_ticket> v_ticket => this.CreateQuery<v_ticket>("v_ticket");
        public DataServiceQuery<v_wpfz> v_wpfz => this.CreateQuery<v_wpfz>("v_wpfz");
        public DataServiceQuery<v_wpma> v_wpma => this.CreateQuery<v_wpma>("v_wpma");
        public DataServiceQuery<v_wptempma> v_wptempma => this.CreateQuery<v_wptempma>("v_wptempma");
        public DataServiceQuery<v_zeitdiff> v_zeitdiff => this.CreateQuery<v_zeitdiff>("v_zeitdiff");
        public DataServiceQuery<v_zolldeklaration> v_zolldeklaration => this.CreateQuery<v_zolldeklaration>("v_zolldeklaration");
        public DataServiceQuery<v_zolldeklarationFreiAlle> v_zolldeklarationFreiAlle => this.CreateQuery<v_zolldeklarationFreiAlle>("v_zolldeklarationFreiAlle");
        public DataServiceQuery<v_zolldeklarationZuweisung> v_zolldeklarationZuweisung => this.CreateQuery<v_zolldeklarationZuweisung>("v_zolldeklarationZuweisung");
        public DataServiceQuery<versand> versand => this.CreateQuery<versand>("versand");
        public DataServiceQuery<versanditem> versanditem => this.CreateQuery<versanditem>("versanditem");
        public DataServiceQuery<version> version => this.CreateQuery<version>("version");
        public DataServiceQuery<versioninfo> versioninfo => this.CreateQuery<versioninfo>("versioninfo");
        public DataServiceQuery<wochenplan> wochenplan => this.CreateQuery<wochenplan>("wochenplan");
        public DataServiceQuery<wpfz> wpfz => this.CreateQuery<wpfz>("wpfz");
        public DataServiceQuery<wpma> wpma => this.CreateQuery<wpma>("wpma");
        public DataServiceQuery<wptempma> wptempma => this.CreateQuery<wptempma>("wptempma");
        public DataServiceQuery<zolldeklaration> zolldeklaration => this.CreateQuery<zolldeklaration>("zolldeklaration");

        /// <summary>
        /// The sets in this group work like those above. Among them, anlass, anlassper,
        /// perdokimage, profiledetail and recmarge have an AddTo method, while profileaction and
        /// the v_ sets have none.
        /// </summary>
        public DataServiceQuery<anlass> anlass => this.CreateQuery<anlass>("anlass");
        public DataServiceQuery<anlassper> anlassper => this.CreateQuery<anlassper>("anlassper");
        public DataServiceQuery<perdokimage> perdokimage => this.CreateQuery<perdokimage>("perdokimage");
        public DataServiceQuery<profileaction> profileaction => this.CreateQuery<profileaction>("profileaction");
        public DataServiceQuery<profiledetail> profiledetail => this.CreateQuery<profiledetail>("profiledetail");
        public DataServiceQuery<recmarge> recmarge => this.CreateQuery<recmarge>("recmarge");
        public DataServiceQuery<v_doktemplate> v_doktemplate => this.CreateQuery<v_doktemplate>("v_doktemplate");
        public DataServiceQuery<v_offeneRechnungen> v_offeneRechnungen => this.CreateQuery<v_offeneRechnungen>("v_offeneRechnungen");
        public DataServiceQuery<v_profileaction> v_profileaction => this.CreateQuery<v_profileaction>("v_profileaction");

        /// <summary>
        /// AddObject marks the object as Added under the named set, and the insert is sent only by
        /// a later SaveChanges; property values set before that call are the ones sent. The string
        /// must match the set name used by the matching query property, here abzug, or the insert
        /// targets another set. The context refuses a null object and an object it already tracks,
        /// so adding the same instance twice throws instead of inserting twice.
        /// </summary>
        public void AddToabzug(abzug abzug) => this.AddObject("abzug", abzug);
        public void AddToaddressdok(addressdok addressdok) => this.AddObject("addressdok", addressdok);
        public void AddToaddressdokimage(addressdokimage addressdokimage) => this.AddObject("addressdokimage", addressdokimage);
        public void AddToadr(adr adr) => this.AddObject("adr", adr);
        /// <summary>
        /// AddObject records no relation to other objects. Adding an adr and an adr_kat one after
        /// another yields two separate inserts, and any link between them has to be set through the
        /// context's link methods before saving.
        /// </summary>
        public void AddToadr_kat(adr_kat adr_kat) => this.AddObject("adr_kat", adr_kat);
        public void AddToart(art art) => this.AddObject("art", art);
        public void AddTobuchfile(buchfile buchfile) => this.AddObject("buchfile", buchfile);
        public void AddTobuchhaltung(buchhaltung buchhaltung) => this.AddObject("buchhaltung", buchhaltung);
        public void AddTobuchvalue(buchvalue buchvalue) => this.AddObject("buchvalue", buchvalue);
        public void AddTodok(dok dok) => this.AddObject("dok", dok);
        public void AddTodokimage(dokimage dokimage) => this.AddObject("dokimage", dokimage);
        public void AddTodoktemplate(doktemplate doktemplate) => this.AddObject("doktemplate", doktemplate);
        public void AddTodokvorlage(dokvorlage dokvorlage) => this.AddObject("dokvorlage", dokvorlage);
        public void AddTofahrzeug(fahrzeug fahrzeug) => this.AddObject("fahrzeug", fahrzeug);
        public void AddTofavoriten(favoriten favoriten) => this.AddObject("favoriten", favoriten);
        public void AddTokat(kat kat) => this.AddObject("kat", kat);
        public void AddTokreditor(kreditor kreditor) => this.AddObject("kreditor", kreditor);
        public void AddTokreditorhead(kreditorhead kreditorhead) => this.AddObject("kreditorhead", kreditorhead);
        public void AddTokurs(kurs kurs) => this.AddObject("kurs", kurs);
        public void AddToletzteprojekte(letzteprojekte letzteprojekte) => this.AddObject("letzteprojekte", letzteprojekte);
        public void AddTolohngruppe(lohngruppe lohngruppe) => this.AddObject("lohngruppe", lohngruppe);
        public void AddTomandant(mandant mandant) => this.AddObject("mandant", mandant);
        public void AddTomobilie(mobilie mobilie) => this.AddObject("mobilie", mobilie);
        public void AddTomobilienberechtigung(mobilienberechtigung mobilienberechtigung) => this.AddObject("mobilienberechtigung", mobilienberechtigung);
        public void AddTomwst(mwst mwst) => this.AddObject("mwst", mwst);
        public void AddTomwsthead(mwsthead mwsthead) => this.AddObject("mwsthead", mwsthead);
        public void AddTopdfdok(pdfdok pdfdok) => this.AddObject("pdfdok", pdfdok);
        public void AddTopdfdokimage(pdfdokimage pdfdokimage) => this.AddObject("pdfdokimage", pdfdokimage);
        public void AddToper(per per) => this.AddObject("per", per);
        public void AddToperdok(perdok perdok) => this.AddObject("perdok", perdok);
        public void AddToperdokimage(perdokimage perdokimage) => this.AddObject("perdokimage", perdokimage);
        public void AddToperjahr(perjahr perjahr) => this.AddObject("perjahr", perjahr);
        public void AddToperreg(perreg perreg) => this.AddObject("perreg", perreg);
        public void AddTopreis(preis preis) => this.AddObject("preis", preis);
        public void AddToproj(proj proj) => this.AddObject("proj", proj);
        public void AddToprojadr(projadr projadr) => this.AddObject("projadr", projadr);
        public void AddToprojartikel(projartikel projartikel) => this.AddObject("projartikel", projartikel);
        public void AddToprojektleiteradr(projektleiteradr projektleiteradr) => this.AddObject("projektleiteradr", projektleiteradr);
        public void AddToprojplan(projplan projplan) => this.AddObject("projplan", projplan);
        public void AddToprojstrukt(projstrukt projstrukt) => this.AddObject("projstrukt", projstrukt);
        public void AddTorabatt(rabatt rabatt) => this.AddObject("rabatt", rabatt);
        public void AddTorabattitem(rabattitem rabattitem) => this.AddObject("rabattitem", rabattitem);
        public void AddTorecmarge(recmarge recmarge) => this.AddObject("recmarge", recmarge);
        public void AddTosollstunden(sollstunden sollstunden) => this.AddObject("sollstunden", sollstunden);
        public void AddTostandort(standort standort) => this.AddObject("standort", standort);
        public void AddTostd(std std) => this.AddObject("std", std);
        public void AddTostdpt(stdpt stdpt) => this.AddObject("stdpt", stdpt);
        public void AddTostueckliste(stueckliste stueckliste) => this.AddObject("stueckliste", stueckliste);
        public void AddTostuecklisteEinteilung(stuecklisteEinteilung stuecklisteEinteilung) => this.AddObject("stuecklisteEinteilung", stuecklisteEinteilung);
        public void AddTostuecklistehead(stuecklistehead stuecklistehead) => this.AddObject("stuecklistehead", stuecklistehead);
        public void AddTotempma(tempma tempma) => this.AddObject("tempma", tempma);
        public void AddTotempmatage(tempmatage tempmatage) => this.AddObject("tempmatage", tempmatage);
        public void AddTotermin(termin termin) => this.AddObject("termin", termin);
        public void AddToterminplantask(terminplantask terminplantask) => this.AddObject("terminplantask", terminplantask);
        public void AddToticket(ticket ticket) => this.AddObject("ticket", ticket);
        public void AddTotxt(txt txt) => this.AddObject("txt", txt);
        public void AddTouser(user user) => this.AddObject("user", user);
        public void AddToversand(versand versand) => this.AddObject("versand", versand);
        public void AddToversanditem(versanditem versanditem) => this.AddObject("versanditem", versanditem);
        public void AddTowochenplan(wochenplan wochenplan) => this.AddObject("wochenplan", wochenplan);
        public void AddTowpfz(wpfz wpfz) => this.AddObject("wpfz", wpfz);
        public void AddTowpma(wpma wpma) => this.AddObject("wpma", wpma);
        public void AddTowptempma(wptempma wptempma) => this.AddObject("wptempma", wptempma);
        public void AddTozolldeklaration(zolldeklaration zolldeklaration) => this.AddObject("zolldeklaration", zolldeklaration);
        /// <summary>
        /// These follow the same pattern as the methods above. Each string repeats the set name of
        /// the query property with the same name, so a renamed set on the service needs both places
        /// changed.
        /// </summary>
        public void AddToanlass(anlass anlass) => this.AddObject("anlass", anlass);
        public void AddToanlassper(anlassper anlassper) => this.AddObject("anlassper", anlassper);
        public void AddToprofile(profile profile) => this.AddObject("profile", profile);
        public void AddToprofiledetail(profiledetail profiledetail) => this.AddObject("profiledetail", profiledetail);
    }

    /// <summary>
    /// A plain result shape that no query property in this context is typed to. Its setters only
    /// store a value and notify. per_nr and anz are nullable, so an absent value stays null instead
    /// of turning into 0.
    /// </summary>
    public class getStundenRes : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields hold the values, and only the property setters raise PropertyChanged,
        /// so writing a field directly updates no bound view.
        /// </summary>
        private Nullable<int> _per_nr;
        private string _per_name;
        private Nullable<double> _anz;
        /// <summary>
        /// The setter raises PropertyChanged even when the new value equals the old one, so
        /// assigning the same per_nr again still makes bindings refresh. The name passed must spell
        /// the property exactly, or listeners waiting for per_nr never see the change.
        /// </summary>
        public Nullable<int> per_nr { get { return this._per_nr; } set { this._per_nr = value; this.OnPropertyChanged("per_nr"); } }
        public string per_name { get { return this._per_name; } set { this._per_name = value; this.OnPropertyChanged("per_name"); } }
        public Nullable<double> anz { get { return this._anz; } set { this._anz = value; this.OnPropertyChanged("anz"); } }
        /// <summary>
        /// The event is null until a listener subscribes, and each raise passes this object as
        /// sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call reads the delegate once, so with no subscriber a set just
        /// stores the value and raises nothing. Because the method is protected virtual, a subclass
        /// can override it to change what happens on every setter at once.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Same pattern as getStundenRes, except that proj_id is a plain int. Unset, it reads 0, and a
    /// bound view cannot tell that from a real 0. proj_nr and proj_name stay null until set.
    /// </summary>
    public class getProjektstundenRes : INotifyPropertyChanged
    {
        private int _proj_id;
        private string _proj_nr;
        private string _proj_name;
        private Nullable<double> _anz;
        /// <summary>
        /// Each setter raises its own name, so setting proj_id and then anz raises two separate
        /// events, named proj_id and anz, in that order.
        /// </summary>
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public Nullable<double> anz { get { return this._anz; } set { this._anz = value; this.OnPropertyChanged("anz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// The class carries two nullable counts beside proj_id. Nothing here keeps any relation
    /// between anz and anz_produktiv, such as one not exceeding the other, so each may be null or
    /// any double independently.
    /// </summary>
    public class getProdProjektRes : INotifyPropertyChanged
    {
        private int _proj_id;
        private Nullable<double> _anz;
        private Nullable<double> _anz_produktiv;
        public int proj_id { get { return this._proj_id; } set { this._proj_id = value; this.OnPropertyChanged("proj_id"); } }
        public Nullable<double> anz { get { return this._anz; } set { this._anz = value; this.OnPropertyChanged("anz"); } }
        /// <summary>
        /// The event name keeps the underscore exactly as the property does, so a listener
        /// comparing names must use anz_produktiv with the same spelling.
        /// </summary>
        public Nullable<double> anz_produktiv { get { return this._anz_produktiv; } set { this._anz_produktiv = value; this.OnPropertyChanged("anz_produktiv"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }

    /// <summary>
    /// Every property here is a reference or nullable type, so a new instance reads all nulls, and
    /// a view bound to it shows empty values until each setter has run.
    /// </summary>
    public class getBereichStundenRes : INotifyPropertyChanged
    {
        private string _proj_nr;
        private string _proj_name;
        private string _bereich;
        private Nullable<double> _anz;
        /// <summary>
        /// As in the other result classes, values are stored as given with no trimming or checking,
        /// so an empty string and null remain distinct values for proj_nr, proj_name and bereich.
        /// </summary>
        public string proj_nr { get { return this._proj_nr; } set { this._proj_nr = value; this.OnPropertyChanged("proj_nr"); } }
        public string proj_name { get { return this._proj_name; } set { this._proj_name = value; this.OnPropertyChanged("proj_name"); } }
        public string bereich { get { return this._bereich; } set { this._bereich = value; this.OnPropertyChanged("bereich"); } }
        public Nullable<double> anz { get { return this._anz; } set { this._anz = value; this.OnPropertyChanged("anz"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is the same raise helper as in the other three result classes. Each class declares
        /// its own copy, so a change to how notification works has to be made in all four.
        /// </summary>
        protected virtual void OnPropertyChanged(String property) { this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property)); }
    }
}
