/*
 * Holds one shared OData client context for the BDE data service. The context is created on first
 * access with the logged-in user's credentials and a request hook that adds pre-authentication and
 * gzip/deflate handling. All other members work through that context: deletes are either saved at
 * once or collected into a batch that is saved later, and the service operations build query URIs
 * from date ranges. The connection check drops the context on failure, so the next access builds a
 * new one. BDE holds TableLock.bde_lock only while it returns the context, not during the calls
 * made on it afterwards.
 */
using BDEModel;
using System.Collections.Generic;
using System.Data.Services.Client;
using System;
using System.Linq;
using System.Net;

namespace MELVELIX.Service
{
    internal static class DBService
    {
        /// <summary>
        /// Objects marked deleted by DeleteList since the last DeleteListSave, kept so they can be
        /// detached if that save fails.
        /// </summary>
        private static readonly List<object> _deletedObjects = new List<object>();
        private static NetworkCredential _credentials;
        private static BDEEntities _instance;
        /// <summary>
        /// Request timeout in seconds, as DataServiceContext.Timeout expects.
        /// </summary>
        private const int Timeout = 600;

        public static BDEEntities BDE
        {
            get
            {
                lock (TableLock.bde_lock)
                {
                    return BDE_OhneLock;
                }
            }
        }
        public static BDEEntities BDE_OhneLock
        {
            get
            {
                // Built only once, so credentials and the service URI are read here, and later
                // changes to them take effect only after CheckConnection has cleared the context.
                if (_instance == null)
                {

                    _credentials = new NetworkCredential(Utilities.Utils.UserName, Utilities.Utils.UserPwd, MELVELIX.Properties.Settings.Default.WebserviceDomain);
                    // OverwriteChanges lets values loaded from the server replace those of
                    // entities already tracked, and IgnoreResourceNotFoundException turns a 404 on
                    // a query into an empty result instead of an exception.
                    _instance = new BDEEntities(new Uri(Properties.Settings.Default.WebserviceURI))
                    {
                        Credentials = _credentials,
                        Timeout = Timeout,
                        IgnoreResourceNotFoundException = true,
                        MergeOption = MergeOption.OverwriteChanges
                    };
                    // Attached once per context, so every request it sends passes through
                    // OnSendingRequest2.
                    _instance.SendingRequest2 += OnSendingRequest2;
                }
                return _instance;
            }
        }
        #region Client Commands
        /// <summary>
        /// Deletes and saves at once and returns the exception through ex. On failure the object is
        /// detached, so the failed delete is no longer pending and a later SaveChanges will not
        /// send it again.
        /// </summary>
        public static bool DeleteObject(object obj, out Exception ex)
        {
            try
            {
                ex = null;
                BDE.DeleteObject(obj);
                BDE.SaveChanges();
                return true;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                BDE.Detach(obj);
                return false;
            }
        }
        /// <summary>
        /// Only marks the object deleted; nothing reaches the server until DeleteListSave.
        /// </summary>
        public static void DeleteList(object obj)
        {
            _deletedObjects.Add(obj);
            BDE.DeleteObject(obj);
        }
        /// <summary>
        /// SaveChanges sends every pending change of the context, not only the listed deletes. If
        /// saving fails, each listed object is detached to drop its delete, and the list is emptied
        /// in both cases.
        /// </summary>
        public static bool DeleteListSave()
        {
            try
            {
                BDE.SaveChanges();
                _deletedObjects.Clear();
                return true;
            }
            catch (Exception)
            {
                foreach (var o in _deletedObjects)
                {
                    BDE.Detach(o);
                }
            }
            _deletedObjects.Clear();
            return false;
        }
        #endregion

        #region Service-Methoden
        public static List<getStundenRes> GetMitarbeiterStunden(DateTime von, DateTime bis)
        {
            // Dates are sent as quoted literals in day.month.four-digit-year form with leading
            // zeros, and the response is read when ToList enumerates it.
            System.Uri uri = new System.Uri(Properties.Settings.Default.WebserviceURI + string.Format("/GetStunden?von='{0:dd.MM.yyyy}'&bis='{1:dd.MM.yyyy}'", von, bis));
            var res = BDE.Execute<getStundenRes>(uri);
            return res.ToList();
        }

        public static List<getProjektstundenRes> GetProjektStunden(DateTime von, DateTime bis)
        {
            System.Uri uri = new System.Uri(Properties.Settings.Default.WebserviceURI + string.Format("/GetProjektstunden?von='{0:dd.MM.yyyy}'&bis='{1:dd.MM.yyyy}'", von, bis));
            var res = BDE.Execute<getProjektstundenRes>(uri);
            return res.ToList();
        }
        public static List<getProdProjektRes> GetProduktivitaet(DateTime von, DateTime bis)
        {
            System.Uri uri = new System.Uri(Properties.Settings.Default.WebserviceURI + string.Format("/GetProduktivitaet?von='{0:dd.MM.yyyy}'&bis='{1:dd.MM.yyyy}'", von, bis));
            var res = BDE.Execute<getProdProjektRes>(uri);
            return res.ToList();
        }
        public static List<getBereichStundenRes> GetBereichStunden(string projNr, DateTime von, DateTime bis)
        {
            // A null project number becomes an empty string, and each single quote is doubled for
            // the quoted literal before percent-escaping, so A'B is sent as the escaped form of
            // A''B.
            string projNrLiteral = Uri.EscapeDataString((projNr ?? "").Replace("'", "''"));
            System.Uri uri = new System.Uri(Properties.Settings.Default.WebserviceURI + string.Format(
                "/GetBereichstunden?projNr='{0}'&von='{1:dd.MM.yyyy}'&bis='{2:dd.MM.yyyy}'", projNrLiteral, von, bis));
            var res = BDE.Execute<getBereichStundenRes>(uri);
            return res.ToList();
        }
        #endregion

        /// <summary>
        /// Returns true only if the version set yields at least one row. Any exception clears the
        /// cached context, so the next BDE access creates a new one.
        /// </summary>
        public static bool CheckConnection()
        {
            try
            {
                List<version> vers = BDE.version.ToList();
                var anyResult = vers.Any();
                return (anyResult);
            }
            catch (Exception)
            {
                _instance = null;
                return false;
            }
        }

        /// <summary>
        /// PreAuthenticate sends credentials with each request after the first instead of waiting
        /// for a challenge, and AutomaticDecompression unpacks the gzip or deflate responses the
        /// header asks for.
        /// </summary>
        private static void OnSendingRequest2(object sender, SendingRequest2EventArgs e)
        {
            ((HttpWebRequestMessage)e.RequestMessage).HttpWebRequest.PreAuthenticate = true;
            // Für GzippCompression im Header senden
            ((HttpWebRequestMessage)e.RequestMessage).HttpWebRequest.Headers.Add("Accept-Encoding: gzip, deflate");
            ((HttpWebRequestMessage)e.RequestMessage).HttpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

    }//class

}//ns
