using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BDEModel;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// View model of the Login window: checks the user against the data service, fills the
    /// logged-in user in Utils, then opens the MainWindow and closes the login.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string _password;

        public LoginViewModel()
        {
            LoginCommand = new RelayCommand(LoginExecuted);
        }

        public event EventHandler RequestClose;
        public event Action ResetPassword;

        public RelayCommand LoginCommand { get; set; }
        public TextBlock InfoTextblock { get; set; }
        public double WindowHeight => 230;
        public string UserName { get; set; }

        public void PasswordChanged(string password)
        {
            _password = password;
        }

        /// <summary>
        /// The data service is reached with the entered credentials; a failed connection or a
        /// user row with another password refuses the login and clears the password box.
        /// </summary>
        public void LoginExecuted()
        {
            try
            {
                Utils.UserName = UserName;
                Utils.UserPwd = _password;
                if (!DBService.CheckConnection())
                {
                    Refuse("Keine Verbindung zum Server oder Benutzername/Passwort falsch.");
                    return;
                }
                var user = DBService.BDE.user.Where(o => o.user_name == UserName).FirstOrDefault();
                if (user == null || user.user_passwort != _password)
                {
                    Refuse("Benutzername oder Passwort falsch.");
                    return;
                }
                LoadUser(user);
                var main = new MainWindow();
                Application.Current.MainWindow = main;
                main.Show();
                // In SharePoint mode the document share is logged in once per session.
                Netzwerkanmeldung.Login();
                RequestClose?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                Utils.LogText("LoginExecuted()", exc);
                Refuse(exc.Message);
            }
            finally
            {
                BusyIndicator.SetBusy(false);
            }
        }

        private void Refuse(string reason)
        {
            if (InfoTextblock != null) InfoTextblock.Text = reason;
            ResetPassword?.Invoke();
        }

        /// <summary>
        /// A user whose location belongs to no customer is a global admin; the others see only the
        /// locations, staff and projects of their customer.
        /// </summary>
        private static void LoadUser(user user)
        {
            Utils.UserId = user.user_id;
            Utils.PerId = user.per_id ?? 0;
            Utils.ProfileList = DBService.BDE.v_profileaction.Where(o => o.profile_id == user.profile_id).ToList();
            Utils.UserMobilien = DBService.BDE.v_mobilienberechtigung.Where(o => o.per_id == Utils.PerId).ToList();
            Utils.PerMaxAnzahlStd = user.user_maxStdPerDay;
            Utils.PerMaxAnzahlWeekStd = user.user_maxStdPerWeek;
            Utils.MittagessenCheck = user.user_mittagskontrolle ?? true;
            Utils.AnzSperrtage = TableTxt.GetSperrtageBuchungen(user.txt_id_sperrtage ?? default(int));
            Utils.InitBuchungsStati(user.txt_auftragstatus_id);

            var per = DBService.BDE.v_per.Where(o => o.per_id == Utils.PerId).FirstOrDefault();
            Utils.AdrId = per?.adr_id;
            Utils.StandortId = per?.standort_id ?? 0;
            Utils.KundeId = DBService.BDE.standort.Where(o => o.standort_id == Utils.StandortId).FirstOrDefault()?.kunde_id;
            Utils.isGlobalAdmin = !Utils.KundeId.HasValue;
            Utils.KundeStandorte = DBService.BDE.standort.Where(o => o.kunde_id == Utils.KundeId).Select(o => o.standort_id).ToList();
            Utils.KundeMitarbeiter = DBService.BDE.v_per.Where(o => Utils.KundeStandorte.Contains(o.standort_id)).Select(o => o.per_id).ToList();
            var mandanten = DBService.BDE.mandant.Where(o => o.standort_id.HasValue && Utils.KundeStandorte.Contains(o.standort_id.Value)).Select(o => o.mandant_id).ToList();
            Utils.KundeProjekte = DBService.BDE.proj.Where(o => o.mandant_id.HasValue && mandanten.Contains(o.mandant_id.Value)).Select(o => o.proj_id).ToList();
        }
    }
}
