/*
 * Wraps one user entity for data binding. Each property reads and writes the matching column and
 * raises a change notification only when the value actually differs. ProjektAdr, KatId,
 * MittagessenCheck and ZeiteingabeCheck also save at once through the shared DBService.BDE
 * context; the other setters only change the tracked entity. Setters that touch the logged-in
 * user's record also refresh the matching static values in Utils.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System.Collections.Generic;
using System.Linq;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public class UserHolder : BaseViewModel
    {
        /// <summary>
        /// Must be set before any other member is used, because every accessor dereferences it.
        /// </summary>
        public user User { get; set; }

        /// <summary>
        /// Queried on each read: categories whose kat_idto equals TableKat.PersonalId.
        /// </summary>
        public List<kat> Kategorien => TableKat.Kat.Where(o => o.kat_idto == TableKat.PersonalId).ToList();

        public int UserId
        {
            get => User.user_id;
            set
            {
                if (User.user_id != value)
                {
                    User.user_id = value;
                    OnPropertyChanged(() => UserId);
                }
            }
        }

        /// <summary>
        /// Changing the profile of the account linked to the logged-in person asks for
        /// confirmation. On 'no' the stored value stays, and a notification is still raised so the
        /// bound control reads the old value back.
        /// </summary>
        public int? ProfileId
        {
            get => User.profile_id;
            set
            {
                if (User.profile_id != value)
                {
                    if (User.per_id == Utils.PerId)
                    {
                        if (!BDEMessage.ShowQuestion("Wollen Sie wirklich Ihrem aktuellen Konto ein neues Profile zuweisen?"))
                        {
                            OnPropertyChanged(() => ProfileId);
                            return;
                        }
                    }
                    User.profile_id = value;
                    OnPropertyChanged(() => ProfileId);
                }
            }
        }

        public int? PerId
        {
            get => User.per_id;
            set
            {
                if (User.per_id != value)
                {
                    User.per_id = value;
                    OnPropertyChanged(() => PerId);
                }
            }
        }

        public int? EzPrinterTopPos
        {
            get => User.user_ezPrinterTopPos;
            set
            {
                if (User.user_ezPrinterTopPos != value)
                {
                    User.user_ezPrinterTopPos = value;
                    OnPropertyChanged(() => EzPrinterTopPos);
                }
            }
        }

        public string EzPrinterName
        {
            get => User.user_ezPrinterName;
            set
            {
                if (User.user_ezPrinterName != value)
                {
                    User.user_ezPrinterName = value;
                    OnPropertyChanged(() => EzPrinterName);
                }
            }
        }

        public string EzServerName
        {
            get => User.user_ezServerName;
            set
            {
                if (User.user_ezServerName != value)
                {
                    User.user_ezServerName = value;
                    OnPropertyChanged(() => EzServerName);
                }
            }
        }

        /// <summary>
        /// For the logged-in user, Utils.AnzSperrtage is recomputed from the new text id. Clearing
        /// the value passes 0.
        /// </summary>
        public int? AnzSperrtageId
        {
            get => User.txt_id_sperrtage;
            set
            {
                if (User.txt_id_sperrtage != value)
                {
                    User.txt_id_sperrtage = value;
                    OnPropertyChanged(() => AnzSperrtageId);
                    if (User.user_id == Utils.UserId)
                    {
                        Utils.AnzSperrtage = TableTxt.GetSperrtageBuchungen(User.txt_id_sperrtage ?? default(int));
                    }
                }
            }
        }

        public string UserName
        {
            get => User.user_name;
            set
            {
                if (User.user_name != value)
                {
                    User.user_name = value;
                    OnPropertyChanged(() => UserName);
                }
            }
        }

        public string UserPassword
        {
            get => User.user_passwort;
            set
            {
                if (User.user_passwort != value)
                {
                    User.user_passwort = value;
                    OnPropertyChanged(() => UserPassword);
                }
            }
        }

        /// <summary>
        /// Saved immediately, unlike most setters here.
        /// </summary>
        public bool ProjektAdr
        {
            get => User.user_insertToProjAdr;
            set
            {
                if (User.user_insertToProjAdr != value)
                {
                    User.user_insertToProjAdr = value;
                    OnPropertyChanged(() => ProjektAdr);
                    Save();
                }
            }
        }

        /// <summary>
        /// For the logged-in user, Utils.InitBuchungsStati is rerun with the new id.
        /// </summary>
        public int StatusId
        {
            get => User.txt_auftragstatus_id;
            set
            {
                if (User.txt_auftragstatus_id != value)
                {
                    User.txt_auftragstatus_id = value;
                    OnPropertyChanged(() => StatusId);
                    if (User.user_id == Utils.UserId)
                        Utils.InitBuchungsStati(User.txt_auftragstatus_id);
                }
            }
        }

        public int? KatId
        {
            get => User.kat_intern_id;
            set
            {
                if (User.kat_intern_id != value)
                {
                    User.kat_intern_id = value;
                    OnPropertyChanged(() => KatId);
                    Save();
                }
            }
        }

        public double? MaxStdPerDay
        {
            get => User.user_maxStdPerDay;
            set
            {
                if (User.user_maxStdPerDay != value)
                {
                    User.user_maxStdPerDay = value;
                    OnPropertyChanged(() => MaxStdPerDay);
                }
            }
        }

        public double? MaxStdPerWeek
        {
            get => User.user_maxStdPerWeek;
            set
            {
                if (User.user_maxStdPerWeek != value)
                {
                    User.user_maxStdPerWeek = value;
                    OnPropertyChanged(() => MaxStdPerWeek);
                }
            }
        }

        /// <summary>
        /// A null column reads as true. Because the setter compares against the stored null, the
        /// first assignment always writes and saves, even when it is true: null != true, so the
        /// column becomes true and Save runs.
        /// </summary>
        public bool MittagessenCheck
        {
            get => User.user_mittagskontrolle ?? true;
            set
            {
                if (User.user_mittagskontrolle != value)
                {
                    User.user_mittagskontrolle = value;
                    OnPropertyChanged(() => MittagessenCheck);
                    Save();
                }
            }
        }

        /// <summary>
        /// Same null handling as MittagessenCheck: null reads as true, and the first explicit
        /// assignment always writes and saves.
        /// </summary>
        public bool ZeiteingabeCheck
        {
            get => User.user_zeiteingabecheck ?? true;
            set
            {
                if (User.user_zeiteingabecheck != value)
                {
                    User.user_zeiteingabecheck = value;
                    OnPropertyChanged(() => ZeiteingabeCheck);
                    Save();
                }
            }
        }

        public string Bemerkungen
        {
            get => User.user_bemerkungen;
            set
            {
                if (User.user_bemerkungen != value)
                {
                    User.user_bemerkungen = value;
                    OnPropertyChanged(() => Bemerkungen);
                }
            }
        }

        /// <summary>
        /// Persists only users that already have an id. A user with id 0 is not written here.
        /// SaveChanges commits every pending change in the shared context, not just this user.
        /// </summary>
        private void Save()
        {
            if (UserId != 0)
            {
                DBService.BDE.UpdateObject(User);
                DBService.BDE.SaveChanges();
            }
        }
    }
}
