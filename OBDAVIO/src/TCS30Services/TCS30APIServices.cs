/*
 * Keeps a local Entity Framework database of orthotic catalogue tables in step with a remote web
 * API, and registers users with that API. A background thread first rebuilds the product table. It
 * then, every five minutes, probes the service, logs in for a bearer token and runs one sync
 * method per table. Each sync downloads the full remote list and reduces both the remote rows and
 * the local rows to maps from id to a SHA-1 digest of chosen columns; only when the two maps
 * differ does it update changed rows, insert new ones and delete missing ones. All methods share
 * static state: the credentials, the tokens and one database context. Network calls block on their
 * tasks, and failures are logged and swallowed, so callers see an empty list, a blank object or
 * false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Data;
using Facade;
using Newtonsoft.Json;
using OrderingSystem.Models;
using OBDAVIO.TCS30Services;
using welvario.logger;

namespace OBDAVIO.TCS30Services
{
    /// <summary>
    /// Every member is static, so all callers and any running sync thread share one token, one pair
    /// of credentials and one database context; nothing here separates their use between threads.
    /// </summary>
    public class TCS30APIServices
    {
        #region Private Static Variables
        /// <summary>
        /// Minutes given to TimeSpan.FromMinutes for every HttpClient in this class. With 10, a
        /// single blocked .Result can hold the calling thread for up to ten minutes before the
        /// timeout cancels the request and the exception reaches the surrounding catch block.
        /// </summary>
        private static int TimeoutMins = 10;
        #endregion

        #region Public Static Variables
        public static bool IsStopUpdate = false;
        /// <summary>
        /// Credentials for the login call. UpdateProductsCheck and RegisterTCS30ServiceUser both
        /// copy them from Globals.User before logging in, so a value set here by other code lasts
        /// only until one of those runs.
        /// </summary>
        public static string TCSUserName { get; set; }
        public static string TCSPassword { get; set; }
        /// <summary>
        /// Bearer token placed in the Authorization header of every data fetch. Only a successful
        /// login replaces it. A failed login leaves the previous value in place, and that value is
        /// null until the first success.
        /// </summary>
        private static string Token { get; set; }
        /// <summary>
        /// Held apart from Token so that registering a user does not replace the token that the
        /// sync methods are using.
        /// </summary>
        private static string RegisterToken { get; set; }
        #endregion

        #region Public Static HttpRequest Urls

        /// <summary>
        /// Base address read once from application settings when the type initialises. Each request
        /// URL is this host with one of the relative paths below appended directly, with no slash
        /// inserted, which is why every path starts with its own slash.
        /// </summary>
        public static string AlvatixWebApiServerURL = Properties.Settings.Default.WebApiHost;
        /// <summary>
        /// Relative endpoint paths. Each by-id path has "/" and the id appended by its fetch
        /// method; for example, id 7 turns the product path into ".../GetProductById/7".
        /// </summary>
        public static string AccountRegisterUserURL = "/TCS30/Account/RegisterUser";
        public static string AccountLoginURL = "/TCS30/Account/Login";
        public static string OrthoticProductsURL = "/TCS30/OrthoticProduct/GetAllProducts";
        public static string OrthoticProductByIdURL = "/TCS30/OrthoticProduct/GetProductById";
        public static string OrthoticProductImagesURL = "/TCS30/OrthoticProductImage/GetAllProductImage";
        public static string OrthoticProductImageByIdURL = "/TCS30/OrthoticProductImage/GetProductImageById";
        public static string OrthoticTopCoversURL = "/TCS30/OrthoticTopCover/GetAllOrthoticTopCover";
        public static string OrthoticTopCoverByIdURL = "/TCS30/OrthoticTopCover/GetOrthoticTopCoverById";

        /// <summary>
        /// Paths for the length-image table. Its by-id call passes TOPCOVERLENGTHID, the same key
        /// that the hash map for that table uses.
        /// </summary>
        public static string OrthoticTopCoverLengthImagesURL = "/TCS30/OrthoticTopcoverLengthImage/GetAllOrthoticTopcoverLengthImage";
        public static string OrthoticTopCoverLengthImageByIdURL = "/TCS30/OrthoticTopcoverLengthImage/GetOrthoticTopcoverLengthImageById";

        /// <summary>
        /// The list path for orthotic add-mods has no by-id partner here. That sync copies changed
        /// rows straight from the downloaded list, and so does the control-option-image sync.
        /// </summary>
        public static string OrthoticAddModsURL = "/TCS30/OrthoticAddMod/GetAllOrthoticAddMods";
        public static string OrthoticControlOptionImagesURL = "/TCS30/OrthoticControlOptionImage/GetAllOrthoticControlOptionImages";
        public static string AddModsURL = "/TCS30/AddMod/GetAllAddMods";
        public static string AddModByIdURL = "/TCS30/AddMod/GetAddModById";
        public static string OrthoticAddModLanguagesURL = "/TCS30/OrthoticAddModLanguage/GetAllOrthoticAddModLanguage";
        public static string OrthoticAddModLanguageByIdURL = "/TCS30/OrthoticAddModLanguage/GetOrthoticAddModLanguageById";
        public static string OrthoticProductLanguagesURL = "/TCS30/OrthoticProductLanguage/GetAllOrthoticProductLanguages";
        public static string OrthoticProductLanguageByIdURL = "/TCS30/OrthoticProductLanguage/GetOrthoticProductLanguageById";
        public static string OrthoticTopCoverLanguagesURL = "/TCS30/OrthoticTopCoverLanguage/GetAllOrthoticTopCoverLanguage";
        public static string OrthoticTopCoverLanguageByIdURL = "/TCS30/OrthoticTopCoverLanguage/GetOrthoticTopCoverLanguageById";
        #endregion

        #region Public Static EntityContext Variable
        /// <summary>
        /// A single context created when the type initialises and shared by every method, including
        /// the sync thread. Entities that are added, attached or marked here stay tracked until
        /// SaveChanges writes them or RejectChanges discards them, so pending work from one method
        /// can be saved by the next SaveChanges call in another.
        /// </summary>
        public static OrderingSystemEntities ctx = EntityContext.CreateProductSystemContext();
        #endregion

        #region Static Constructor
        /// <summary>
        /// Runs once, before the first use of any member, so the protocol setting is in force
        /// before any request is sent.
        /// </summary>
        static TCS30APIServices() 
        {
            // ServicePointManager settings apply to the whole process. SystemDefault leaves the
            // choice of TLS versions to the operating system for every HTTPS connection, not only
            // those made here.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;
        }
        #endregion

        #region Public Static Methods

        #region Core Methods
        /// <summary>
        /// Turns a string into a 40-character uppercase hex SHA-1 digest: 20 hash bytes, each
        /// written as two hex digits. The digests are compared only with each other to spot rows
        /// whose hashed columns changed, and both sides of a sync always go through this same
        /// method.
        /// </summary>
        public static string ComputeHash(string value)
        {
            // ASCII encoding replaces every character outside the ASCII range with '?'. Two values
            // that differ only in such characters, for example "é" and "è", therefore produce the
            // same bytes and the same digest, and the row counts as unchanged.
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            var sha1 = new System.Security.Cryptography.SHA1Managed();
            byte[] hash = sha1.ComputeHash(bytes);
            // Aggregate concatenates two characters per hash byte, starting from an empty string;
            // with X2, byte 10 becomes "0A" and byte 255 becomes "FF".
            return hash.Aggregate(string.Empty, (current, b) => current + b.ToString("X2"));
        }

        /// <summary>
        /// Probes the service root with a plain GET that carries no token. Returns true only for a
        /// 2xx status with a content object. A timeout, a refused connection or any other exception
        /// is logged and gives false, and the update loop then skips its whole cycle.
        /// </summary>
        public static bool CheckWebService()
        {
            // Starts false, so every path other than a successful response reports the service as
            // unavailable.
            bool bIsWebServiceRunning = false;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    // The root path is the prefix shared by all endpoints above, with a trailing
                    // slash.
                    var url = AlvatixWebApiServerURL + "/TCS30/";
                    var request = new HttpRequestMessage(new HttpMethod("GET"), url);
                    // .Result blocks this thread until the response arrives or the ten-minute
                    // timeout fires. A failure surfaces as an AggregateException and lands in the
                    // catch block.
                    var result =  httpClient.SendAsync(request).Result;
                    if (result != null && result.IsSuccessStatusCode && result.Content != null)
                    {
                        bIsWebServiceRunning = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }

            return bIsWebServiceRunning;
        }

        /// <summary>
        /// Logs in with the stored credentials. On a 2xx reply it stores the token from the JSON
        /// body in Token for the fetch methods. On an error status the old Token stays. An
        /// exception is logged and swallowed, so callers must check Token themselves, as
        /// UpdateProductsCheck does with IsNullOrEmpty.
        /// </summary>
        public static void GetTCS30ServiceToken()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    var url = AlvatixWebApiServerURL + AccountLoginURL;
                    var request = new HttpRequestMessage(new HttpMethod("POST"), url);
                    // JsonText sends null credentials as empty strings, so the body always has
                    // both fields; when neither is set it is {"username":"","password":""}.
                    request.Content = new StringContent(JsonConvert.SerializeObject(new { username = JsonText(TCSUserName), password = JsonText(TCSPassword) }), Encoding.UTF8, "application/json");
                    var result = httpClient.SendAsync(request).Result;
                    // The body is read before the status is checked, so error replies are read
                    // too, but they are parsed only when the status is a success.
                    var json = result.Content.ReadAsStringAsync().Result;
                    if (result != null && result.IsSuccessStatusCode && result.Content != null)
                    {
                        // The reply is parsed into TokenClass, and its Token property becomes the
                        // bearer token. If that property is null or empty, the IsNullOrEmpty
                        // checks in the callers treat the login as having produced no token.
                        var token = JsonConvert.DeserializeObject<TokenClass>(json);
                        Token = token.Token;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Performs the same login as GetTCS30ServiceToken, with the same path and credentials, but
        /// writes the result to RegisterToken. The token used by the sync thread is therefore left
        /// untouched.
        /// </summary>
        public static void GetTCS30ServiceRegisterToken()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    var url = AlvatixWebApiServerURL + AccountLoginURL;
                    var request = new HttpRequestMessage(new HttpMethod("POST"), url);
                    request.Content = new StringContent(JsonConvert.SerializeObject(new { username = JsonText(TCSUserName), password = JsonText(TCSPassword) }), Encoding.UTF8, "application/json");
                    var result = httpClient.SendAsync(request).Result;
                    var json = result.Content.ReadAsStringAsync().Result;
                    if (result != null && result.IsSuccessStatusCode && result.Content != null)
                    {
                        var token = JsonConvert.DeserializeObject<TokenClass>(json);
                        RegisterToken = token.Token;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Registers the given user with the service. It logs in with the credentials of
        /// Globals.User to get RegisterToken, then posts the user's fields as JSON with that bearer
        /// token. Returns true only for a 2xx reply; an empty token, an error status or an
        /// exception gives false.
        /// </summary>
        public static bool RegisterTCS30ServiceUser(User user)
        {
            // Starts false, so an exception anywhere in the try block, including during login,
            // returns false after logging.
            bool bIsRegistered = false;
            try
            {
                // The login uses the signed-in user from Globals, not the user argument. These
                // assignments also change the credentials that the sync thread sends at its next
                // login, because that thread does not copy them again inside its loop.
                TCSUserName = Globals.User.UserName;
                TCSPassword = Globals.User.Password;
                // Any failure inside the login is logged there, not here; the only sign of it is
                // the state of RegisterToken afterwards.
                GetTCS30ServiceRegisterToken();
                // IsNullOrEmpty rejects both a login that never set RegisterToken and one that
                // returned no token. A token kept from an earlier successful call still passes
                // this check even if this login failed.
                if (!string.IsNullOrEmpty(RegisterToken))
                {
                    using (var httpClient = new HttpClient())
                    {
                        httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                        // The default header applies only to the one request sent by this
                        // short-lived client.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", RegisterToken);
                        var url = AlvatixWebApiServerURL + AccountRegisterUserURL;
                        var request = new HttpRequestMessage(new HttpMethod("POST"), url);
                        // The body is serialised from these property names, so they must match
                        // what the service expects. Values are sent as the text stored on the
                        // user.
                        string sUserInfo = JsonConvert.SerializeObject(new {
                          userId = JsonText(user.UserId),
                          userName = JsonText(user.UserName),
                          password = JsonText(user.Password),
                          salutation = JsonText(user.Salutation),
                          firstName = JsonText(user.FirstName),
                          lastName = JsonText(user.LastName),
                          gender = JsonText(user.Gender),
                          profession = JsonText(user.Profession),
                          line1 = JsonText(user.Line1),
                          line2 = JsonText(user.Line2),
                          line3 = JsonText(user.Line3),
                          country = JsonText(user.Country),
                          stateOrProvince = JsonText(user.StateOrProvince),
                          city = JsonText(user.City),
                          postalCode = JsonText(user.PostalCode),
                          phone1 = JsonText(user.Phone1),
                          phone2 = JsonText(user.Phone2),
                          cell = JsonText(user.Cell),
                          fax = JsonText(user.Fax),
                          emailAddress1 = JsonText(user.EmailAddress1),
                          emailAddress2 = JsonText(user.EmailAddress2),
                          accountNumber = JsonText(user.AccountNumber),
                          accessType = JsonText(user.AccessType),
                          clinic = JsonText(user.Clinic),
                          activeLanguage = JsonText(user.ActiveLanguage) });
                        // UTF-8 content with the application/json media type, matching the login
                        // requests.
                        request.Content = new StringContent(sUserInfo, Encoding.UTF8, "application/json");
                        var result = httpClient.SendAsync(request).Result;
                        // The reply body is read but not used; the status alone decides the
                        // result.
                        var json = result.Content.ReadAsStringAsync().Result;
                        if (result != null && result.IsSuccessStatusCode && result.Content != null)
                        {
                            bIsRegistered = true;
                        }
                    }
                }
                else
                {
                    // This branch only restates the initial value. No request is sent without a
                    // token.
                    bIsRegistered = false;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }

            return bIsRegistered;
        }

        /// <summary>
        /// Maps each product's integer ID to a digest of its content columns. Two such maps, one
        /// from the service list and one from the local table, let the sync tell new, changed and
        /// missing rows apart. Because both sides use this same method, changing the column list
        /// changes both sides' digests at once.
        /// </summary>
        public static Dictionary<int, string> GetOrthoticProductsComputeHash(List<ORTHOTICPRODUCT> list)
        {
            var resultList = new Dictionary<int, string>();
            foreach (var orthoticProduct in list)
            {
                // Columns are appended with no separator. A null string appends nothing, and
                // ?.ToString() on a null nullable also yields null and appends nothing, so a null
                // value and an empty one give the same text and the same digest.
                StringBuilder builder = new StringBuilder();
                builder.Append(orthoticProduct.WEBPRODUCTID);
                builder.Append(orthoticProduct.WEBPRODUCTNAME);
                // For a nullable column, ?.ToString() gives null when the value is absent and its
                // text when present; values that are not nullable go through the matching Append
                // overload directly.
                builder.Append(orthoticProduct.ORTHOTICTYPE?.ToString());
                builder.Append(orthoticProduct.ORTHOTICTYPEDESC);
                builder.Append(orthoticProduct.SHOESELECTION);
                builder.Append(orthoticProduct.SPECIALFEATURES);
                builder.Append(orthoticProduct.PATIENTSELECTION);
                builder.Append(orthoticProduct.PRODUCTTOPCOVERID);
                builder.Append(orthoticProduct.TOPCOVERNAME);
                builder.Append(orthoticProduct.TOPCOVERDESCRIPTION);
                builder.Append(orthoticProduct.TOPCOVERLENGTHID);
                builder.Append(orthoticProduct.TOPCOVERLENGTHNAME?.ToString());
                // TOPCOVERNAME is appended a second time here, so it appears twice in the text.
                // Removing either call changes every digest on both sides together; the maps stay
                // comparable, but the first sync after such a change compares digests built the
                // same new way.
                builder.Append(orthoticProduct.TOPCOVERNAME);
                builder.Append(orthoticProduct.TOPCOVERLENGTHNAMEDESC);
                builder.Append(orthoticProduct.THICKNESSNAME);
                builder.Append(orthoticProduct.THICKNESSTYPE?.ToString());
                builder.Append(orthoticProduct.THICKNESSTYPEDESC);
                builder.Append(orthoticProduct.TOPCOVERCOMBNAME);
                builder.Append(orthoticProduct.PRODUCTID);
                builder.Append(orthoticProduct.PRODUCTNUMBER);
                builder.Append(orthoticProduct.PRODUCTDESC);
                builder.Append(orthoticProduct.CONTROLOPTIONID?.ToString());
                builder.Append(orthoticProduct.TCSVISIBLE);
                builder.Append(orthoticProduct.ORTHOTICTHICKNESSID);
                // Equal concatenated text always gives an equal digest, so a row counts as
                // unchanged exactly when this text is the same on both sides.
                string hexHash = ComputeHash(builder.ToString());
                // Dictionary.Add throws ArgumentException on a repeated ID. In the sync methods
                // that exception is caught and logged, and the table is not synced in that cycle.
                resultList.Add(orthoticProduct.ID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by the string ORTHOTICIMAGEID. Only the four path columns are hashed, so the image
        /// data columns play no part in change detection: a change to the data alone, with the same
        /// paths, leaves the digest the same.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticProductImagesComputeHash(List<ORTHOTICPRODUCTIMAGE> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var productImage in list)
            {
                // The paths are joined in a fixed order; the digest depends on that order, so both
                // sides must keep it, which holds because both call this method.
                StringBuilder builder = new StringBuilder();
                builder.Append(productImage.SMALLTHUMBNAILIMAGEPATH);
                builder.Append(productImage.THUMBNAILIMAGEPATH);
                builder.Append(productImage.DETAILIMAGEPATH);
                builder.Append(productImage.LARGEIMAGEPATH);
                string hexHash = ComputeHash(builder.ToString());
                // A repeated ORTHOTICIMAGEID makes Add throw, which stops the image sync for that
                // cycle.
                resultList.Add(productImage.ORTHOTICIMAGEID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by ORTHOTICTOPCOVERID. The names, the description, the four path columns and
        /// TCSVISIBLE form the text; the image data columns copied during an update are not part of
        /// it.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticTopCoversComputeHash(List<ORTHOTICTOPCOVER> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var topCover in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(topCover.TOPCOVERNAME);
                builder.Append(topCover.TOPCOVERDESCRIPTION);
                builder.Append(topCover.THUMBNAILIMAGEPATH);
                builder.Append(topCover.DETAILIMAGEPATH);
                builder.Append(topCover.LARGEIMAGEPATH);
                builder.Append(topCover.SMALLTHUMBNAILIMAGEPATH);
                builder.Append(topCover.TCSVISIBLE);
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(topCover.ORTHOTICTOPCOVERID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by TOPCOVERLENGTHID, the same key that GetServiceOrthoticTopCoverLengthImageById
        /// takes. The ten path columns feed the digest, and the ten matching data columns do not.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticTopCoverLengthImagesComputeHash(List<ORTHOTICTOPCOVERLENGTHIMAGE> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var topCoverLength in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(topCoverLength.THUMBNAILSIDEIMAGEPATH);
                builder.Append(topCoverLength.THUMBNAILTOPIMAGEPATH);
                builder.Append(topCoverLength.THUMBNAILIMAGEPATH);
                builder.Append(topCoverLength.DETAILSIDEIMAGEPATH);
                builder.Append(topCoverLength.DETAILTOPIMAGEPATH);
                builder.Append(topCoverLength.DETAILIMAGEPATH);
                builder.Append(topCoverLength.LARGETOPIMAGEPATH);
                builder.Append(topCoverLength.LARGESIDEIMAGEPATH);
                builder.Append(topCoverLength.LARGEIMAGEPATH);
                builder.Append(topCoverLength.TINYIMAGEPATH);
                string hexHash = ComputeHash(builder.ToString());
                // One entry per TOPCOVERLENGTHID; two rows with the same value make Add throw, and
                // the sync for this table stops for that cycle.
                resultList.Add(topCoverLength.TOPCOVERLENGTHID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by the integer ID. ADDMODID and the other link columns are hashed as ordinary
        /// content, so a row whose ADDMODID changes counts as changed and updated in place, not
        /// deleted and re-added.
        /// </summary>
        public static Dictionary<int, string> GetOrthoticAddModsComputeHash(List<ORTHOTICADDMOD> list)
        {
            var resultList = new Dictionary<int, string>();
            foreach (var orthoticAddMod in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(orthoticAddMod.TOPCOVERLENGTHID);
                builder.Append(orthoticAddMod.ADDMODID);
                builder.Append(orthoticAddMod.ADDMODDETAILID);
                // Nullable columns such as DEFAULTTYPE, CATEGORY and VALUETYPE go through
                // ?.ToString() so that a missing value appends nothing.
                builder.Append(orthoticAddMod.DEFAULTTYPE?.ToString());
                builder.Append(orthoticAddMod.DEFAULTTYPEDESC);
                builder.Append(orthoticAddMod.COMMENT);
                builder.Append(orthoticAddMod.VALUE);
                builder.Append(orthoticAddMod.CATEGORY?.ToString());
                builder.Append(orthoticAddMod.CATEGORYDESC);
                builder.Append(orthoticAddMod.VALUETYPE?.ToString());
                builder.Append(orthoticAddMod.VALUETYPEDESC);
                builder.Append(orthoticAddMod.LABDESCRETIONDEFAULT?.ToString());
                builder.Append(orthoticAddMod.NOADDSMODSDEFAULT?.ToString());
                builder.Append(orthoticAddMod.VALUEDISPLAYORDER?.ToString());
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(orthoticAddMod.ID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by ID. THUMBNAILIMAGE is copied during an update but not hashed, so only a change
        /// in name, path, description or THICKNESSID starts that copy.
        /// </summary>
        public static Dictionary<int, string> GetOrthoticControlOptionImagesComputeHash(List<ORTHOTICCONTROLOPTIONIMAGE> list)
        {
            var resultList = new Dictionary<int, string>();
            foreach (var orthoticControlOptionImage in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(orthoticControlOptionImage.THICKNESSNAME);
                builder.Append(orthoticControlOptionImage.THUMBNAILIMAGEPATH);
                builder.Append(orthoticControlOptionImage.CONTROLOPTIONDESCRIPTION);
                builder.Append(orthoticControlOptionImage.THICKNESSID);
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(orthoticControlOptionImage.ID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by the string ADDMODID. The text, type, area, visibility and status columns are
        /// hashed; the four image data columns are not.
        /// </summary>
        public static Dictionary<string, string> GetAddModsComputeHash(List<ADDMOD> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var addMod in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(addMod.ADDMODNAME);
                builder.Append(addMod.SMALLTHUMBNAILIMAGEPATH);
                builder.Append(addMod.THUMBNAILIMAGEPATH);
                builder.Append(addMod.DETAILIMAGEPATH);
                builder.Append(addMod.LARGEIMAGEPATH);
                builder.Append(addMod.DESCRIPTION);
                builder.Append(addMod.FORUSEDESC);
                builder.Append(addMod.LABRECOMMENDATION);
                builder.Append(addMod.CONTRAINDICATION);
                builder.Append(addMod.ADDMODTYPE?.ToString());
                builder.Append(addMod.FOOTAREA?.ToString());
                builder.Append(addMod.FOOTAREADESC);
                // IMPORTANCELEVEL and TCSVISIBLE are appended through Append's overloads without
                // ?.ToString(); whatever text those overloads produce is what gets hashed.
                builder.Append(addMod.IMPORTANCELEVEL);
                builder.Append(addMod.TCSVISIBLE);
                builder.Append(addMod.ADDSMODSSTATUS?.ToString());
                builder.Append(addMod.BILATDEFAULTON?.ToString());
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(addMod.ADDMODID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by ORTHOTICADDMODLANGUAGEID. The link columns, LANG, CREATEDDATE, ISACTIVE and the
        /// translated text columns form the digest.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticAddModLanguagesComputeHash(List<ORTHOTICADDMODLANGUAGE> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var orthoticAddModLanguage in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(orthoticAddModLanguage.TOPCOVERLENGTHID);
                builder.Append(orthoticAddModLanguage.ADDMODID);
                builder.Append(orthoticAddModLanguage.ADDMODDETAILID);
                builder.Append(orthoticAddModLanguage.LANG);
                // CREATEDDATE.ToString() and ISACTIVE.ToString() follow the current culture. Both
                // maps are built in the same process with the same culture, so equal values still
                // give equal digests.
                builder.Append(orthoticAddModLanguage.CREATEDDATE.ToString());
                builder.Append(orthoticAddModLanguage.ISACTIVE.ToString());
                builder.Append(orthoticAddModLanguage.DEFAULTTYPEDESC);
                builder.Append(orthoticAddModLanguage.COMMENT);
                builder.Append(orthoticAddModLanguage.VALUE);
                builder.Append(orthoticAddModLanguage.CATEGORYDESC);
                builder.Append(orthoticAddModLanguage.VALUETYPEDESC);
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(orthoticAddModLanguage.ORTHOTICADDMODLANGUAGEID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by ORTHOTICPRODUCTLANGUAGEID. PRODUCTID, THICKNESSTYPE, LANG, CREATEDDATE and
        /// ISACTIVE are hashed along with the translated text columns, and every one of them is
        /// copied when the row is updated.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticProductLanguagesComputeHash(List<ORTHOTICPRODUCTLANGUAGE> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var productLanguage in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(productLanguage.PRODUCTID);
                // THICKNESSTYPE is converted with ToString() directly, without ?., unlike the
                // nullable columns in the product hash.
                builder.Append(productLanguage.THICKNESSTYPE.ToString());
                builder.Append(productLanguage.LANG);
                builder.Append(productLanguage.CREATEDDATE.ToString());
                builder.Append(productLanguage.ISACTIVE.ToString());
                builder.Append(productLanguage.WEBPRODUCTNAME);
                builder.Append(productLanguage.ORTHOTICTYPEDESC);
                builder.Append(productLanguage.SHOESELECTION);
                builder.Append(productLanguage.SPECIALFEATURES);
                builder.Append(productLanguage.PATIENTSELECTION);
                builder.Append(productLanguage.TOPCOVERNAME);
                builder.Append(productLanguage.TOPCOVERLENGTHNAMEDESC);
                builder.Append(productLanguage.THICKNESSNAME);
                builder.Append(productLanguage.THICKNESSTYPEDESC);
                builder.Append(productLanguage.TOPCOVERCOMBNAME);
                builder.Append(productLanguage.PRODUCTDESC);
                builder.Append(productLanguage.TOPCOVERDESCRIPTION);
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(productLanguage.ORTHOTICPRODUCTLANGUAGEID, hexHash);
            }
            return resultList;
        }

        /// <summary>
        /// Keyed by ORTHOTICTOPCOVERLANGUAGEID. The parent ORTHOTICTOPCOVERID, LANG, CREATEDDATE,
        /// ISACTIVE and the two text columns form the digest.
        /// </summary>
        public static Dictionary<string, string> GetOrthoticTopCoverLanguagesComputeHash(List<ORTHOTICTOPCOVERLANGUAGE> list)
        {
            var resultList = new Dictionary<string, string>();
            foreach (var topcoverLanguage in list)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(topcoverLanguage.ORTHOTICTOPCOVERID);
                builder.Append(topcoverLanguage.LANG);
                builder.Append(topcoverLanguage.CREATEDDATE.ToString());
                builder.Append(topcoverLanguage.ISACTIVE.ToString());
                builder.Append(topcoverLanguage.TOPCOVERNAME);
                builder.Append(topcoverLanguage.TOPCOVERDESCRIPTION);
                string hexHash = ComputeHash(builder.ToString());
                resultList.Add(topcoverLanguage.ORTHOTICTOPCOVERLANGUAGEID, hexHash);
            }
            return resultList;
        }
        #endregion

        #region Orthotic Products
        /// <summary>
        /// Downloads every product with the current bearer token. Only a 200 OK body is
        /// deserialised. Any other status, a timeout or unreadable JSON leaves the empty list,
        /// which UpdateOrthoticProducts and DeleteOrthoticProducts both treat as nothing to sync.
        /// </summary>
        public static List<ORTHOTICPRODUCT> GetServiceOrthoticProducts()
        {
            List<ORTHOTICPRODUCT> itemList = new List<ORTHOTICPRODUCT>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    // When Token is still null, the header is sent with the Bearer scheme and no
                    // value; the result then depends on the status the service returns.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticProductsURL;
                    // GetAsync returns a task. Reading .Result in the condition below blocks until
                    // the response arrives and rethrows any failure, wrapped in
                    // AggregateException, into the catch block.
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        // This requires exactly 200, unlike the 2xx test used at login; for
                        // example, a 204 reply also leaves the empty list.
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICPRODUCT>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one product by its integer ID, appended as decimal text. On any failure the
        /// caller gets a new ORTHOTICPRODUCT with default values instead of null, so a null check
        /// cannot tell a failed request from a successful one.
        /// </summary>
        public static ORTHOTICPRODUCT GetServiceOrthoticProductById(int id)
        {
            ORTHOTICPRODUCT itemAux = new ORTHOTICPRODUCT();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticProductByIdURL + "/" + id.ToString();
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICPRODUCT>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Orthotic Product Images
        /// <summary>
        /// Downloads all product image records; it follows the same pattern as
        /// GetServiceOrthoticProducts, and an empty list tells UpdateOrthoticProductImages to skip
        /// its sync.
        /// </summary>
        public static List<ORTHOTICPRODUCTIMAGE> GetServiceOrthoticProductImages()
        {
            List<ORTHOTICPRODUCTIMAGE> itemList = new List<ORTHOTICPRODUCTIMAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticProductImagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICPRODUCTIMAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one image record by its string id. UpdateOrthoticProductImages calls it for
        /// every changed or new key, so a sync with n such keys makes n extra requests.
        /// </summary>
        public static ORTHOTICPRODUCTIMAGE GetServiceOrthoticProductImageById(string id)
        {
            ORTHOTICPRODUCTIMAGE itemAux = new ORTHOTICPRODUCTIMAGE();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    // The id is appended exactly as given, without URL encoding; for example,
                    // "abc" gives ".../GetProductImageById/abc".
                    var url = AlvatixWebApiServerURL + OrthoticProductImageByIdURL + "/" + id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICPRODUCTIMAGE>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Orthotic AddMOds
        /// <summary>
        /// Downloads all orthotic add-mod rows. UpdateOrthoticAddMods copies changed rows from this
        /// list rather than fetching each by id.
        /// </summary>
        public static List<ORTHOTICADDMOD> GetServiceOrthoticAddMods()
        {
            List<ORTHOTICADDMOD> itemList = new List<ORTHOTICADDMOD>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticAddModsURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICADDMOD>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }
        #endregion

        #region AddMods
        /// <summary>
        /// Downloads all add-mods; an empty list, from failure or an empty reply, makes
        /// UpdateAddMods skip the sync.
        /// </summary>
        public static List<ADDMOD> GetServiceAddMods()
        {
            List<ADDMOD> itemList = new List<ADDMOD>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + AddModsURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ADDMOD>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one add-mod by its string ADDMODID for UpdateAddMods. A failure returns a new
        /// ADDMOD rather than null.
        /// </summary>
        public static ADDMOD GetServiceAddModById(string Id)
        {
            ADDMOD itemAux = new ADDMOD();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + AddModByIdURL + "/" + Id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ADDMOD>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Control Option Images
        /// <summary>
        /// Downloads all control option images. Their update copies from this list, so the image
        /// data comes from this single request.
        /// </summary>
        public static List<ORTHOTICCONTROLOPTIONIMAGE> GetServiceOrthoticControlOptionImages()
        {
            List<ORTHOTICCONTROLOPTIONIMAGE> itemList = new List<ORTHOTICCONTROLOPTIONIMAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticControlOptionImagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICCONTROLOPTIONIMAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }
        #endregion

        #region Orthotic AddMods Lanuage
        /// <summary>
        /// Downloads every add-mod language row. An empty result makes
        /// UpdateOrthoticAddModLanguages skip its sync.
        /// </summary>
        public static List<ORTHOTICADDMODLANGUAGE> GetServiceOrthoticAddModLanguages()
        {
            List<ORTHOTICADDMODLANGUAGE> itemList = new List<ORTHOTICADDMODLANGUAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticAddModLanguagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICADDMODLANGUAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one add-mod language row by ORTHOTICADDMODLANGUAGEID for changed and new keys. A
        /// failure yields a new, empty object.
        /// </summary>
        public static ORTHOTICADDMODLANGUAGE GetServiceOrthoticAddModLanguageById(string id)
        {
            ORTHOTICADDMODLANGUAGE itemAux = new ORTHOTICADDMODLANGUAGE();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticAddModLanguageByIdURL + "/" + id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICADDMODLANGUAGE>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Orthotic Product Language
        /// <summary>
        /// Downloads every product language row with the current token; the result feeds
        /// UpdateOrthoticProductLanguages.
        /// </summary>
        public static List<ORTHOTICPRODUCTLANGUAGE> GetServiceOrthoticProductLanguages()
        {
            List<ORTHOTICPRODUCTLANGUAGE> itemList = new List<ORTHOTICPRODUCTLANGUAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticProductLanguagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICPRODUCTLANGUAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one product language row by ORTHOTICPRODUCTLANGUAGEID. It returns a blank
        /// object, not null, when the request fails or the status is not 200.
        /// </summary>
        public static ORTHOTICPRODUCTLANGUAGE GetServiceOrthoticProductLanguageById(string id)
        {
            ORTHOTICPRODUCTLANGUAGE itemAux = new ORTHOTICPRODUCTLANGUAGE();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticProductLanguageByIdURL + "/" + id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICPRODUCTLANGUAGE>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Orthotic Topcover Language
        /// <summary>
        /// Downloads every top cover language row; an empty list means the top cover language sync
        /// does nothing this cycle.
        /// </summary>
        public static List<ORTHOTICTOPCOVERLANGUAGE> GetServiceOrthoticTopCoverLanguages()
        {
            List<ORTHOTICTOPCOVERLANGUAGE> itemList = new List<ORTHOTICTOPCOVERLANGUAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticTopCoverLanguagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICTOPCOVERLANGUAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one top cover language row by ORTHOTICTOPCOVERLANGUAGEID for
        /// UpdateOrthoticTopCoverLanguages.
        /// </summary>
        public static ORTHOTICTOPCOVERLANGUAGE GetServiceOrthoticTopCoverLanguageById(string id)
        {
            ORTHOTICTOPCOVERLANGUAGE itemAux = new ORTHOTICTOPCOVERLANGUAGE();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticTopCoverLanguageByIdURL + "/" + id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICTOPCOVERLANGUAGE>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Data Update
        /// <summary>
        /// Starts the sync on its own named thread and returns at once. Each call starts a further
        /// thread with its own endless loop, and all of them share the static context, credentials
        /// and token.
        /// </summary>
        public static void UpdateProducts()
        {
            System.Threading.Thread oThread = new System.Threading.Thread(UpdateProductsCheck);
            oThread.Name = "UpdateProducts";
            // AboveNormal priority gives the sync thread preference over normal-priority threads
            // when the CPU is busy.
            oThread.Priority = System.Threading.ThreadPriority.AboveNormal;
            oThread.Start();
        }

        /// <summary>
        /// Body of the sync thread. It rebuilds the product table once, then repeats forever: probe
        /// the service, log in, sync each table, pause five minutes. The credentials are copied
        /// once before the loop, so later changes to Globals.User reach the loop only if something
        /// else rewrites TCSUserName and TCSPassword.
        /// </summary>
        private static void UpdateProductsCheck()
        {
            // The rebuild runs before the credentials are copied below, so its own login uses
            // whatever TCSUserName and TCSPassword already hold at that moment.
            DeleteOrthoticProducts();
            TCSUserName = Globals.User.UserName;
            TCSPassword = Globals.User.Password;
            // The loop has no exit condition; it ends only when the thread or the process ends.
            while (true)
            {
                try
                {
                    // A failed probe skips the whole cycle, including the login, until the next
                    // pass one interval later.
                    if (CheckWebService())
                    {
                        // A fresh login each cycle replaces Token when it succeeds. If the login
                        // fails, Token still holds the value from an earlier cycle and the syncs
                        // run with it.
                        GetTCS30ServiceToken();
                        if (!string.IsNullOrEmpty(Token))
                        {
                            // The tables are synced in this fixed order. Each sync method has its
                            // own try block, so a failure in one is logged and the later ones
                            // still run.
                            UpdateOrthoticProducts();
                            UpdateOrthoticProductImages();
                            UpdateOrthoticTopCovers();
                            UpdateOrthoticTopCoverLengthImages();
                            UpdateAddMods();
                            UpdateOrthoticAddMods();
                            UpdateOrthoticControlOptionImages();
                            UpdateOrthoticAddModLanguages();
                            UpdateOrthoticProductLanguages();
                            UpdateOrthoticTopCoverLanguages();
                        } 
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown outside the sync methods reach this catch, for
                    // example from the probe or the login, which swallow their own failures as
                    // well.
                    LoggerAsync.Current.LogFatalError(ex);
                }
                // The pause follows both a completed cycle and a failed one, so after an outage
                // the next attempt comes one full interval later.
                System.Threading.Thread.Sleep(300000); // 5 Minutes
            }
        }

        /// <summary>
        /// Replaces the whole local product table with the service's list in one SaveChanges: every
        /// local row is marked Deleted, the service rows are added, and both kinds of change are
        /// written together. If the service returns nothing or anything throws, RejectChanges drops
        /// the pending deletes and inserts, so no save writes them.
        /// </summary>
        public static void DeleteOrthoticProducts()
        {
            try
            {
                // ToList loads every product row, and the shared context tracks each one.
                var clinicMatchinList = ctx.ORTHOTICPRODUCTs.ToList();
                foreach (var item in clinicMatchinList)
                {
                    // The re-query returns the instance already tracked from the ToList above, so
                    // Attach adds no second copy and the Deleted state applies to that tracked
                    // row.
                    var ClinicMatching = ctx.ORTHOTICPRODUCTs.Where(c => c.ID == item.ID).FirstOrDefault();
                    ctx.ORTHOTICPRODUCTs.Attach(ClinicMatching);
                    ctx.Entry(ClinicMatching).State = EntityState.Deleted;
                }

                #region Update Local Tables
                // Logs in here because this method runs before the update loop has obtained a
                // token.
                GetTCS30ServiceToken();
                var getServiceList = GetServiceOrthoticProducts();
                // The hash map is used only for its keys. It yields one entry per ID and throws on
                // a repeated ID, which sends control to the catch block and discards the pending
                // changes.
                var getServiceEntries = GetOrthoticProductsComputeHash(getServiceList);
                // An empty list, which a failed fetch also produces, would leave the table empty
                // after the save, so the pending deletes are undone instead.
                if (getServiceList.Count > 0)
                {
                    foreach (var id in getServiceEntries.Keys)
                    {
                        // Each ID in the map is distinct, so each service row is added exactly
                        // once.
                        var itemService = getServiceList.Where(c => c.ID == id).FirstOrDefault();
                        ctx.ORTHOTICPRODUCTs.Add(itemService);
                    }
                    // One SaveChanges writes the deletes and the inserts together; if it throws,
                    // the catch block discards the pending work and logs the error.
                    ctx.SaveChanges();
                }
                else
                {
                    // With nothing to insert, the Deleted marks on every local row are undone
                    // here, so no later SaveChanges on the shared context removes them.
                    RejectChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // This undoes whatever was pending when the failure happened, including deletes
                // marked before the fetch.
                RejectChanges();
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Brings the local product table in line with the service by comparing two ID-to-digest
        /// maps. Example: with service {1:A, 2:B, 4:D} and local {1:A, 2:X, 3:C}, row 1 is left
        /// alone, row 2 receives the service columns, row 4 is inserted and row 3 is deleted.
        /// </summary>
        public static void UpdateOrthoticProducts() 
        {
            try
            {
                #region Update Local Tables
                // An empty result here, including a failed fetch, skips the sync so that the
                // local table is kept.
                var getServiceList = GetServiceOrthoticProducts();
                // Digests of the remote rows, keyed by ID; a repeated ID throws here and the whole
                // sync is skipped for this cycle.
                var getServiceEntries = GetOrthoticProductsComputeHash(getServiceList);
                // Loading the local table also tracks each row, so the later re-query by ID
                // returns these same instances.
                var getLocalList = ctx.ORTHOTICPRODUCTs.ToList();
                var getLocalEntries = GetOrthoticProductsComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    // Updates and inserts are saved first, in one SaveChanges, and deletions are
                    // marked and saved afterwards in a second one. If the second save fails, the
                    // first batch stays written.
                    foreach (var id in getServiceEntries.Keys)
                    {
                        // A key on both sides with the same digest is skipped, so unchanged rows
                        // are not written.
                        if (getLocalEntries.Keys.Contains(id) && getLocalEntries[id] != getServiceEntries[id])
                        {
                            // localItem is the tracked instance, and serviceItem is the first
                            // entry in the downloaded list with the same ID.
                            var localItem = ctx.ORTHOTICPRODUCTs.Where(c => c.ID == id).FirstOrDefault();
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();

                            // Every hashed column is copied, so the hashes agree after the
                            // update.
                            localItem.WEBPRODUCTID = serviceItem.WEBPRODUCTID;
                            localItem.WEBPRODUCTNAME = serviceItem.WEBPRODUCTNAME;
                            localItem.ORTHOTICTYPE = serviceItem.ORTHOTICTYPE;
                            localItem.ORTHOTICTYPEDESC = serviceItem.ORTHOTICTYPEDESC;
                            localItem.SHOESELECTION = serviceItem.SHOESELECTION;
                            localItem.SPECIALFEATURES = serviceItem.SPECIALFEATURES;
                            localItem.PATIENTSELECTION = serviceItem.PATIENTSELECTION;
                            localItem.PRODUCTTOPCOVERID = serviceItem.PRODUCTTOPCOVERID;
                            localItem.TOPCOVERNAME = serviceItem.TOPCOVERNAME;
                            localItem.TOPCOVERDESCRIPTION = serviceItem.TOPCOVERDESCRIPTION;
                            localItem.TOPCOVERLENGTHID = serviceItem.TOPCOVERLENGTHID;
                            localItem.TOPCOVERLENGTHNAME = serviceItem.TOPCOVERLENGTHNAME;
                            localItem.TOPCOVERLENGTHNAMEDESC = serviceItem.TOPCOVERLENGTHNAMEDESC;
                            localItem.THICKNESSNAME = serviceItem.THICKNESSNAME;
                            localItem.THICKNESSTYPE = serviceItem.THICKNESSTYPE;
                            localItem.THICKNESSTYPEDESC = serviceItem.THICKNESSTYPEDESC;
                            localItem.TOPCOVERCOMBNAME = serviceItem.TOPCOVERCOMBNAME;
                            localItem.PRODUCTID = serviceItem.PRODUCTID;
                            localItem.PRODUCTNUMBER = serviceItem.PRODUCTNUMBER;
                            localItem.PRODUCTDESC = serviceItem.PRODUCTDESC;
                            localItem.CONTROLOPTIONID = serviceItem.CONTROLOPTIONID;
                            localItem.TCSVISIBLE = serviceItem.TCSVISIBLE;
                            localItem.ORTHOTICTHICKNESSID = serviceItem.ORTHOTICTHICKNESSID;

                            // Attach on an already tracked entity changes nothing. Setting the
                            // state to Modified marks every property, so the update writes all
                            // columns, not just those that differ.
                            ctx.ORTHOTICPRODUCTs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        // A key present only on the service side is inserted using the
                        // deserialised service object itself, including its ID.
                        if (!getLocalEntries.Keys.Contains(id))
                        {
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();
                            ctx.ORTHOTICPRODUCTs.Add(serviceItem);
                        }
                    }
                    // Writes all updates and inserts from the loop above before any row is
                    // removed.
                    ctx.SaveChanges();
                    // A key present only on the local side is deleted. Because this block runs
                    // only when the service list is non-empty, an empty reply never empties the
                    // table.
                    foreach (var id in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(id))
                        {
                            var localItem = ctx.ORTHOTICPRODUCTs.Where(c => c.ID == id).FirstOrDefault();
                            ctx.ORTHOTICPRODUCTs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Runs the same three-way sync as UpdateOrthoticProducts, keyed by ORTHOTICIMAGEID.
        /// Changed and new rows are fetched again one by one with
        /// GetServiceOrthoticProductImageById, which costs one extra request per such row. The
        /// image data columns are copied along with the paths.
        /// </summary>
        public static void UpdateOrthoticProductImages()
        {
            try
            {
                #region Update Local Tables
                // The list result is used only for its digests; the row values written below come
                // from the by-id calls.
                var getServiceList = GetServiceOrthoticProductImages();
                var getServiceEntries = GetOrthoticProductImagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICPRODUCTIMAGEs.ToList();
                var getLocalEntries = GetOrthoticProductImagesComputeHash(getLocalList);
                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var imageguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(imageguid) && getLocalEntries[imageguid] != getServiceEntries[imageguid])
                        {
                            var localItem = ctx.ORTHOTICPRODUCTIMAGEs.Where(c => c.ORTHOTICIMAGEID == imageguid).FirstOrDefault();
                            // The record is requested again by its key, and its values, not the
                            // list entry's, are copied into the tracked row.
                            var serviceItem = GetServiceOrthoticProductImageById(imageguid);

                            localItem.SMALLTHUMBNAILIMAGEPATH = serviceItem.SMALLTHUMBNAILIMAGEPATH;
                            localItem.THUMBNAILIMAGEPATH = serviceItem.THUMBNAILIMAGEPATH;
                            localItem.DETAILIMAGEPATH = serviceItem.DETAILIMAGEPATH;
                            localItem.LARGEIMAGEPATH = serviceItem.LARGEIMAGEPATH;
                            // The data columns are copied but not hashed, so after this update the
                            // digests agree whatever the data holds.
                            localItem.SMALLTHUMBNAILIMAGE = serviceItem.SMALLTHUMBNAILIMAGE;
                            localItem.THUMBNAILIMAGE = serviceItem.THUMBNAILIMAGE;
                            localItem.DETAILIMAGE = serviceItem.DETAILIMAGE;
                            localItem.LARGEIMAGE = serviceItem.LARGEIMAGE;

                            ctx.ORTHOTICPRODUCTIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(imageguid))
                        {
                            // The inserted object is the one returned by the by-id call, not the
                            // entry from the list.
                            var serviceItem = GetServiceOrthoticProductImageById(imageguid);
                            ctx.ORTHOTICPRODUCTIMAGEs.Add(serviceItem);
                        }
                    }
                    // Saves updates and inserts together before any deletion is marked.
                    ctx.SaveChanges();
                    foreach (var imageguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(imageguid))
                        {
                            // The tracked row for a key the service no longer lists is marked
                            // Deleted, and the second SaveChanges removes it.
                            var localItem = ctx.ORTHOTICPRODUCTIMAGEs.Where(c => c.ORTHOTICIMAGEID == imageguid).FirstOrDefault();
                            ctx.ORTHOTICPRODUCTIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs top covers by ORTHOTICTOPCOVERID in the same order as the other tables: update and
        /// insert, save, then delete and save. Changed and new rows come from
        /// GetServiceOrthoticTopCoverById, one request per key.
        /// </summary>
        public static void UpdateOrthoticTopCovers()
        {
            try
            {
                #region Update Local Tables
                // The list comes from the method defined further down the class, which returns an
                // empty list on failure.
                var getServiceList = GetServiceOrthoticTopCovers();
                var getServiceEntries = GetOrthoticTopCoversComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICTOPCOVERs.ToList();
                var getLocalEntries = GetOrthoticTopCoversComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var imageguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(imageguid) && getLocalEntries[imageguid] != getServiceEntries[imageguid])
                        {
                            var localItem = ctx.ORTHOTICTOPCOVERs.Where(c => c.ORTHOTICTOPCOVERID == imageguid).FirstOrDefault();
                            // The variable named imageguid holds a top cover id here; the by-id
                            // request uses the same key as the hash map.
                            var serviceItem = GetServiceOrthoticTopCoverById(imageguid);

                            localItem.TOPCOVERNAME = serviceItem.TOPCOVERNAME;
                            localItem.TOPCOVERDESCRIPTION = serviceItem.TOPCOVERDESCRIPTION;
                            localItem.SMALLTHUMBNAILIMAGEPATH = serviceItem.SMALLTHUMBNAILIMAGEPATH;
                            localItem.THUMBNAILIMAGEPATH = serviceItem.THUMBNAILIMAGEPATH;
                            localItem.DETAILIMAGEPATH = serviceItem.DETAILIMAGEPATH;
                            localItem.LARGEIMAGEPATH = serviceItem.LARGEIMAGEPATH;
                            // Image data columns are copied but not hashed, so a change to the
                            // data alone does not trigger this copy.
                            localItem.SMALLTHUMBNAILIMAGE = serviceItem.SMALLTHUMBNAILIMAGE;
                            localItem.THUMBNAILIMAGE = serviceItem.THUMBNAILIMAGE;
                            localItem.DETAILIMAGE = serviceItem.DETAILIMAGE;
                            localItem.LARGEIMAGE = serviceItem.LARGEIMAGE;
                            // TCSVISIBLE is both hashed and copied, so changing only the
                            // visibility flag on the service is enough to update the row.
                            localItem.TCSVISIBLE = serviceItem.TCSVISIBLE;

                            ctx.ORTHOTICTOPCOVERs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(imageguid))
                        {
                            var serviceItem = GetServiceOrthoticTopCoverById(imageguid);
                            ctx.ORTHOTICTOPCOVERs.Add(serviceItem);
                        }
                    }
                    ctx.SaveChanges();
                    foreach (var imageguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(imageguid))
                        {
                            var localItem = ctx.ORTHOTICTOPCOVERs.Where(c => c.ORTHOTICTOPCOVERID == imageguid).FirstOrDefault();
                            ctx.ORTHOTICTOPCOVERs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs the length image table keyed by TOPCOVERLENGTHID. Each changed or new key causes a
        /// separate by-id request, and the ten path columns plus the ten matching data columns are
        /// copied.
        /// </summary>
        public static void UpdateOrthoticTopCoverLengthImages()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticTopCoverLengthImages();
                var getServiceEntries = GetOrthoticTopCoverLengthImagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.ToList();
                var getLocalEntries = GetOrthoticTopCoverLengthImagesComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var imageguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(imageguid) && getLocalEntries[imageguid] != getServiceEntries[imageguid])
                        {
                            // The tracked local row for this TOPCOVERLENGTHID; the key matches the
                            // one used by the hash map.
                            var localItem = ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.Where(c => c.TOPCOVERLENGTHID == imageguid).FirstOrDefault();
                            var serviceItem = GetServiceOrthoticTopCoverLengthImageById(imageguid);

                            localItem.THUMBNAILSIDEIMAGEPATH = serviceItem.THUMBNAILSIDEIMAGEPATH;
                            localItem.THUMBNAILTOPIMAGEPATH = serviceItem.THUMBNAILTOPIMAGEPATH;
                            localItem.THUMBNAILIMAGEPATH = serviceItem.THUMBNAILIMAGEPATH;
                            localItem.DETAILSIDEIMAGEPATH = serviceItem.DETAILSIDEIMAGEPATH;
                            localItem.DETAILTOPIMAGEPATH = serviceItem.DETAILTOPIMAGEPATH;
                            localItem.DETAILIMAGEPATH = serviceItem.DETAILIMAGEPATH;
                            localItem.LARGETOPIMAGEPATH = serviceItem.LARGETOPIMAGEPATH;
                            localItem.LARGESIDEIMAGEPATH = serviceItem.LARGESIDEIMAGEPATH;
                            localItem.LARGEIMAGEPATH = serviceItem.LARGEIMAGEPATH;
                            localItem.TINYIMAGEPATH = serviceItem.TINYIMAGEPATH;

                            // These data columns sit outside the digest, so after the copy the
                            // hash maps agree however the data differs.
                            localItem.THUMBNAILSIDEIMAGE = serviceItem.THUMBNAILSIDEIMAGE;
                            localItem.THUMBNAILTOPIMAGE = serviceItem.THUMBNAILTOPIMAGE;
                            localItem.THUMBNAILIMAGE = serviceItem.THUMBNAILIMAGE;
                            localItem.DETAILSIDEIMAGE = serviceItem.DETAILSIDEIMAGE;
                            localItem.DETAILTOPIMAGE = serviceItem.DETAILTOPIMAGE;
                            localItem.DETAILIMAGE = serviceItem.DETAILIMAGE;
                            localItem.LARGETOPIMAGE = serviceItem.LARGETOPIMAGE;
                            localItem.LARGESIDEIMAGE = serviceItem.LARGESIDEIMAGE;
                            localItem.LARGEIMAGE = serviceItem.LARGEIMAGE;
                            localItem.TINYIMAGE = serviceItem.TINYIMAGE;

                            ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(imageguid))
                        {
                            var serviceItem = GetServiceOrthoticTopCoverLengthImageById(imageguid);
                            // The object from the by-id call is inserted directly with its own
                            // key.
                            ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.Add(serviceItem);
                        }
                    }
                    ctx.SaveChanges();
                    foreach (var imageguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(imageguid))
                        {
                            // Keys that exist only locally are removed in the second save, after
                            // all updates and inserts are written.
                            var localItem = ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.Where(c => c.TOPCOVERLENGTHID == imageguid).FirstOrDefault();
                            ctx.ORTHOTICTOPCOVERLENGTHIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs add-mods by ADDMODID, fetching each changed or new record again with
        /// GetServiceAddModById before copying or inserting it.
        /// </summary>
        public static void UpdateAddMods()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceAddMods();
                var getServiceEntries = GetAddModsComputeHash(getServiceList);
                var getLocalList = ctx.ADDMODs.ToList();
                var getLocalEntries = GetAddModsComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var imageguid in getServiceEntries.Keys)
                    {
                        // Changed means present on both sides with different digests; equal
                        // digests skip the row.
                        if (getLocalEntries.Keys.Contains(imageguid) && getLocalEntries[imageguid] != getServiceEntries[imageguid])
                        {
                            var localItem = ctx.ADDMODs.Where(c => c.ADDMODID == imageguid).FirstOrDefault();
                            var serviceItem = GetServiceAddModById(imageguid);

                            localItem.ADDMODNAME = serviceItem.ADDMODNAME;
                            localItem.SMALLTHUMBNAILIMAGEPATH = serviceItem.SMALLTHUMBNAILIMAGEPATH;
                            localItem.THUMBNAILIMAGEPATH = serviceItem.THUMBNAILIMAGEPATH;
                            localItem.DETAILIMAGEPATH = serviceItem.DETAILIMAGEPATH;
                            localItem.LARGEIMAGEPATH = serviceItem.LARGEIMAGEPATH;
                            localItem.SMALLTHUMBNAILIMAGE = serviceItem.SMALLTHUMBNAILIMAGE;
                            localItem.THUMBNAILIMAGE = serviceItem.THUMBNAILIMAGE;
                            localItem.DETAILIMAGE = serviceItem.DETAILIMAGE;
                            localItem.LARGEIMAGE = serviceItem.LARGEIMAGE;
                            // The text columns below all feed the digest, so copying each of them
                            // brings the two digests into agreement after the save.
                            localItem.DESCRIPTION = serviceItem.DESCRIPTION;
                            localItem.FORUSEDESC = serviceItem.FORUSEDESC;
                            localItem.LABRECOMMENDATION = serviceItem.LABRECOMMENDATION;
                            localItem.CONTRAINDICATION = serviceItem.CONTRAINDICATION;
                            localItem.ADDMODTYPE = serviceItem.ADDMODTYPE;
                            localItem.FOOTAREA = serviceItem.FOOTAREA;
                            localItem.FOOTAREADESC = serviceItem.FOOTAREADESC;
                            localItem.IMPORTANCELEVEL = serviceItem.IMPORTANCELEVEL;
                            localItem.TCSVISIBLE = serviceItem.TCSVISIBLE;
                            localItem.ADDSMODSSTATUS = serviceItem.ADDSMODSSTATUS;
                            localItem.BILATDEFAULTON = serviceItem.BILATDEFAULTON;

                            ctx.ADDMODs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(imageguid))
                        {
                            var serviceItem = GetServiceAddModById(imageguid);
                            // A key missing locally is inserted as the object returned by the
                            // by-id request.
                            ctx.ADDMODs.Add(serviceItem);
                        }
                    }
                    // Saves updates and inserts together; deletions of keys no longer on the
                    // service follow in a separate save.
                    ctx.SaveChanges();
                    foreach (var imageguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(imageguid))
                        {
                            var localItem = ctx.ADDMODs.Where(c => c.ADDMODID == imageguid).FirstOrDefault();
                            ctx.ADDMODs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs orthotic add-mods by integer ID, copying from the downloaded list instead of
        /// making a request per row. Every hashed column, including the link columns, is copied on
        /// update.
        /// </summary>
        public static void UpdateOrthoticAddMods()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticAddMods();
                var getServiceEntries = GetOrthoticAddModsComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICADDMODs.ToList();
                var getLocalEntries = GetOrthoticAddModsComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var id in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(id) && getLocalEntries[id] != getServiceEntries[id])
                        {
                            var localItem = ctx.ORTHOTICADDMODs.Where(c => c.ID == id).FirstOrDefault();
                            // serviceItem is the first list entry with this ID; IDs are distinct
                            // because the hash map would have thrown otherwise.
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();

                            localItem.TOPCOVERLENGTHID = serviceItem.TOPCOVERLENGTHID;
                            localItem.ADDMODID = serviceItem.ADDMODID;
                            localItem.ADDMODDETAILID = serviceItem.ADDMODDETAILID;
                            localItem.DEFAULTTYPE = serviceItem.DEFAULTTYPE;
                            localItem.DEFAULTTYPEDESC = serviceItem.DEFAULTTYPEDESC;
                            localItem.COMMENT = serviceItem.COMMENT;
                            localItem.VALUE = serviceItem.VALUE;
                            localItem.CATEGORY = serviceItem.CATEGORY;
                            localItem.CATEGORYDESC = serviceItem.CATEGORYDESC;
                            localItem.VALUETYPE = serviceItem.VALUETYPE;
                            localItem.VALUETYPEDESC = serviceItem.VALUETYPEDESC;
                            // LABDESCRETIONDEFAULT, NOADDSMODSDEFAULT and VALUEDISPLAYORDER are
                            // hashed too, so a change in display order alone counts as a change.
                            localItem.LABDESCRETIONDEFAULT = serviceItem.LABDESCRETIONDEFAULT;
                            localItem.NOADDSMODSDEFAULT = serviceItem.NOADDSMODSDEFAULT;
                            localItem.VALUEDISPLAYORDER = serviceItem.VALUEDISPLAYORDER;

                            ctx.ORTHOTICADDMODs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }

                        if (!getLocalEntries.Keys.Contains(id))
                        {
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();
                            // The list entry itself is inserted, keeping the ID that the service
                            // gave it.
                            ctx.ORTHOTICADDMODs.Add(serviceItem);
                        }
                    }

                    // All updates and inserts are written before any delete is marked.
                    ctx.SaveChanges();
                    foreach (var id in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(id))
                        {
                            var localItem = ctx.ORTHOTICADDMODs.Where(c => c.ID == id).FirstOrDefault();
                            ctx.ORTHOTICADDMODs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    // Writes the deletions of local IDs that the service no longer returns.
                    ctx.SaveChanges();

                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs control option images by ID, copying from the downloaded list, including the
        /// THUMBNAILIMAGE data that the hash leaves out.
        /// </summary>
        public static void UpdateOrthoticControlOptionImages()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticControlOptionImages();
                var getServiceEntries = GetOrthoticControlOptionImagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICCONTROLOPTIONIMAGEs.ToList();
                var getLocalEntries = GetOrthoticControlOptionImagesComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var id in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(id) && getLocalEntries[id] != getServiceEntries[id])
                        {
                            var localItem = ctx.ORTHOTICCONTROLOPTIONIMAGEs.Where(c => c.ID == id).FirstOrDefault();
                            // The image data comes from the list entry, so no by-id request is
                            // made for this table.
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();

                            localItem.THICKNESSNAME = serviceItem.THICKNESSNAME;
                            localItem.THUMBNAILIMAGEPATH = serviceItem.THUMBNAILIMAGEPATH;
                            localItem.THUMBNAILIMAGE = serviceItem.THUMBNAILIMAGE;
                            localItem.CONTROLOPTIONDESCRIPTION = serviceItem.CONTROLOPTIONDESCRIPTION;
                            // THICKNESSID is both hashed and copied, so moving an image to another
                            // thickness updates the row in place.
                            localItem.THICKNESSID = serviceItem.THICKNESSID;

                            ctx.ORTHOTICCONTROLOPTIONIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(id))
                        {
                            var serviceItem = getServiceList.Where(c => c.ID == id).FirstOrDefault();
                            // The list entry is inserted as it is, with its ID.
                            ctx.ORTHOTICCONTROLOPTIONIMAGEs.Add(serviceItem);
                        }
                    }
                    // Saves updates and inserts together before the deletion pass starts.
                    ctx.SaveChanges();
                    foreach (var id in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(id))
                        {
                            var localItem = ctx.ORTHOTICCONTROLOPTIONIMAGEs.Where(c => c.ID == id).FirstOrDefault();
                            ctx.ORTHOTICCONTROLOPTIONIMAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs add-mod language rows by ORTHOTICADDMODLANGUAGEID, fetching each changed or new
        /// row again by id. Unlike the non-language tables, it saves inside the loop.
        /// </summary>
        public static void UpdateOrthoticAddModLanguages()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticAddModLanguages();
                var getServiceEntries = GetOrthoticAddModLanguagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICADDMODLANGUAGEs.ToList();
                var getLocalEntries = GetOrthoticAddModLanguagesComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var langguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(langguid) && getLocalEntries[langguid] != getServiceEntries[langguid])
                        {
                            var localItem = ctx.ORTHOTICADDMODLANGUAGEs.Where(c => c.ORTHOTICADDMODLANGUAGEID == langguid).FirstOrDefault();
                            // One request per changed key; the values returned by it are what get
                            // copied.
                            var serviceItem = GetServiceOrthoticAddModLanguageById(langguid);

                            localItem.TOPCOVERLENGTHID = serviceItem.TOPCOVERLENGTHID;
                            localItem.ADDMODID = serviceItem.ADDMODID;
                            localItem.ADDMODDETAILID = serviceItem.ADDMODDETAILID;
                            localItem.LANG = serviceItem.LANG;
                            // CREATEDDATE and ISACTIVE are copied as well as hashed, so the
                            // culture-dependent text built from them agrees on both sides after
                            // the update.
                            localItem.CREATEDDATE = serviceItem.CREATEDDATE;
                            localItem.ISACTIVE = serviceItem.ISACTIVE;
                            localItem.DEFAULTTYPEDESC = serviceItem.DEFAULTTYPEDESC;
                            localItem.COMMENT = serviceItem.COMMENT;
                            localItem.VALUE = serviceItem.VALUE;
                            localItem.CATEGORYDESC = serviceItem.CATEGORYDESC;
                            localItem.VALUETYPEDESC = serviceItem.VALUETYPEDESC;

                            ctx.ORTHOTICADDMODLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(langguid))
                        {
                            var serviceItem = GetServiceOrthoticAddModLanguageById(langguid);
                            ctx.ORTHOTICADDMODLANGUAGEs.Add(serviceItem);
                        }
                        // SaveChanges sits inside the loop, so each key is committed on its own,
                        // including keys that needed no change. A failure part-way keeps the rows
                        // already saved and skips the deletion pass.
                        ctx.SaveChanges();
                    }
                    // Deletions start only after every service key has been processed and saved.
                    foreach (var langguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(langguid))
                        {
                            var localItem = ctx.ORTHOTICADDMODLANGUAGEs.Where(c => c.ORTHOTICADDMODLANGUAGEID == langguid).FirstOrDefault();
                            ctx.ORTHOTICADDMODLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    // Writes all the deletions together in one save.
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs product language rows by ORTHOTICPRODUCTLANGUAGEID, with a by-id request for each
        /// changed or new key and a SaveChanges after every key.
        /// </summary>
        public static void UpdateOrthoticProductLanguages()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticProductLanguages();
                var getServiceEntries = GetOrthoticProductLanguagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICPRODUCTLANGUAGEs.ToList();
                var getLocalEntries = GetOrthoticProductLanguagesComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var langguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(langguid) && getLocalEntries[langguid] != getServiceEntries[langguid])
                        {
                            var localItem = ctx.ORTHOTICPRODUCTLANGUAGEs.Where(c => c.ORTHOTICPRODUCTLANGUAGEID == langguid).FirstOrDefault();
                            // The row is requested again by its key; the values copied below come
                            // from that response.
                            var serviceItem = GetServiceOrthoticProductLanguageById(langguid);

                            // PRODUCTID and THICKNESSTYPE are copied along with the text columns,
                            // since both are part of the digest.
                            localItem.PRODUCTID = serviceItem.PRODUCTID;
                            localItem.THICKNESSTYPE = serviceItem.THICKNESSTYPE;
                            localItem.LANG = serviceItem.LANG;
                            localItem.CREATEDDATE = serviceItem.CREATEDDATE;
                            localItem.ISACTIVE = serviceItem.ISACTIVE;
                            localItem.WEBPRODUCTNAME = serviceItem.WEBPRODUCTNAME;
                            localItem.ORTHOTICTYPEDESC = serviceItem.ORTHOTICTYPEDESC;
                            localItem.SHOESELECTION = serviceItem.SHOESELECTION;
                            localItem.SPECIALFEATURES = serviceItem.SPECIALFEATURES;
                            localItem.PATIENTSELECTION = serviceItem.PATIENTSELECTION;
                            localItem.TOPCOVERNAME = serviceItem.TOPCOVERNAME;
                            localItem.TOPCOVERLENGTHNAMEDESC = serviceItem.TOPCOVERLENGTHNAMEDESC;
                            localItem.THICKNESSNAME = serviceItem.THICKNESSNAME;
                            localItem.THICKNESSTYPEDESC = serviceItem.THICKNESSTYPEDESC;
                            localItem.TOPCOVERCOMBNAME = serviceItem.TOPCOVERCOMBNAME;
                            localItem.PRODUCTDESC = serviceItem.PRODUCTDESC;
                            localItem.TOPCOVERDESCRIPTION = serviceItem.TOPCOVERDESCRIPTION;

                            ctx.ORTHOTICPRODUCTLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(langguid))
                        {
                            var serviceItem = GetServiceOrthoticProductLanguageById(langguid);
                            ctx.ORTHOTICPRODUCTLANGUAGEs.Add(serviceItem);
                        }
                        // Committing per key means an exception leaves the rows processed so far
                        // written, and the deletions are not reached.
                        ctx.SaveChanges();
                    }
                    // Local keys that the service no longer returns are marked Deleted and written
                    // in one final save.
                    foreach (var langguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(langguid))
                        {
                            var localItem = ctx.ORTHOTICPRODUCTLANGUAGEs.Where(c => c.ORTHOTICPRODUCTLANGUAGEID == langguid).FirstOrDefault();
                            ctx.ORTHOTICPRODUCTLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// Syncs top cover language rows by ORTHOTICTOPCOVERLANGUAGEID, with the same save-per-key
        /// loop as the other language tables.
        /// </summary>
        public static void UpdateOrthoticTopCoverLanguages()
        {
            try
            {
                #region Update Local Tables
                var getServiceList = GetServiceOrthoticTopCoverLanguages();
                var getServiceEntries = GetOrthoticTopCoverLanguagesComputeHash(getServiceList);
                var getLocalList = ctx.ORTHOTICTOPCOVERLANGUAGEs.ToList();
                var getLocalEntries = GetOrthoticTopCoverLanguagesComputeHash(getLocalList);

                //Check if previous data match
                if (getServiceList.Count > 0 && !getServiceEntries.ContentEquals(getLocalEntries))
                {
                    foreach (var langguid in getServiceEntries.Keys)
                    {
                        if (getLocalEntries.Keys.Contains(langguid) && getLocalEntries[langguid] != getServiceEntries[langguid])
                        {
                            var localItem = ctx.ORTHOTICTOPCOVERLANGUAGEs.Where(c => c.ORTHOTICTOPCOVERLANGUAGEID == langguid).FirstOrDefault();
                            // The by-id response, not the list entry, supplies the values copied
                            // below.
                            var serviceItem = GetServiceOrthoticTopCoverLanguageById(langguid);

                            // ORTHOTICTOPCOVERID is copied too, so a translation that moves to
                            // another top cover is updated in place.
                            localItem.ORTHOTICTOPCOVERID = serviceItem.ORTHOTICTOPCOVERID;
                            localItem.LANG = serviceItem.LANG;
                            localItem.CREATEDDATE = serviceItem.CREATEDDATE;
                            localItem.ISACTIVE = serviceItem.ISACTIVE;
                            localItem.TOPCOVERNAME = serviceItem.TOPCOVERNAME;
                            localItem.TOPCOVERDESCRIPTION = serviceItem.TOPCOVERDESCRIPTION;

                            ctx.ORTHOTICTOPCOVERLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Modified;
                        }
                        if (!getLocalEntries.Keys.Contains(langguid))
                        {
                            var serviceItem = GetServiceOrthoticTopCoverLanguageById(langguid);
                            ctx.ORTHOTICTOPCOVERLANGUAGEs.Add(serviceItem);
                        }
                        // Each key is committed before the next key's request is sent.
                        ctx.SaveChanges();
                    }
                    foreach (var langguid in getLocalEntries.Keys)
                    {
                        if (!getServiceEntries.Keys.Contains(langguid))
                        {
                            var localItem = ctx.ORTHOTICTOPCOVERLANGUAGEs.Where(c => c.ORTHOTICTOPCOVERLANGUAGEID == langguid).FirstOrDefault();
                            ctx.ORTHOTICTOPCOVERLANGUAGEs.Attach(localItem);
                            ctx.Entry(localItem).State = EntityState.Deleted;
                        }
                    }
                    // One save for all deletions, after the service keys are processed.
                    ctx.SaveChanges();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }
        #endregion

        #region Orthotic Top Covers
        /// <summary>
        /// Returns an empty list on failure, and the caller then skips the sync of top covers.
        /// </summary>
        public static List<ORTHOTICTOPCOVER> GetServiceOrthoticTopCovers()
        {
            // Starts empty, so only a 200 OK reply with a JSON list replaces it.
            List<ORTHOTICTOPCOVER> itemList = new List<ORTHOTICTOPCOVER>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    // Uses the shared Token, which must already hold a value from a successful
                    // login for the request to be authorised.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticTopCoversURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICTOPCOVER>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Used by UpdateOrthoticTopCovers for changed and new keys. On failure it returns a new
        /// ORTHOTICTOPCOVER rather than null.
        /// </summary>
        public static ORTHOTICTOPCOVER GetServiceOrthoticTopCoverById(string Id)
        {
            ORTHOTICTOPCOVER itemAux = new ORTHOTICTOPCOVER();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    // The id is appended as given after a slash, with no URL encoding.
                    var url = AlvatixWebApiServerURL + OrthoticTopCoverByIdURL + "/" + Id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICTOPCOVER>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Orthotic Top Cover Length Images
        /// <summary>
        /// Returns an empty list on failure, and the caller then skips the sync of length images.
        /// </summary>
        public static List<ORTHOTICTOPCOVERLENGTHIMAGE> GetServiceOrthoticTopCoverLengthImages()
        {
            // Starts empty, so a failed or non-200 request returns an empty list rather than null.
            List<ORTHOTICTOPCOVERLENGTHIMAGE> itemList = new List<ORTHOTICTOPCOVERLENGTHIMAGE>();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    var url = AlvatixWebApiServerURL + OrthoticTopCoverLengthImagesURL;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemList = JsonConvert.DeserializeObject<List<ORTHOTICTOPCOVERLENGTHIMAGE>>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemList;
        }

        /// <summary>
        /// Fetches one length image record by TOPCOVERLENGTHID. A failure returns a new, blank
        /// object.
        /// </summary>
        public static ORTHOTICTOPCOVERLENGTHIMAGE GetServiceOrthoticTopCoverLengthImageById(string Id)
        {
            ORTHOTICTOPCOVERLENGTHIMAGE itemAux = new ORTHOTICTOPCOVERLENGTHIMAGE();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMinutes(TimeoutMins);
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    // The key is appended after a slash exactly as given.
                    var url = AlvatixWebApiServerURL + OrthoticTopCoverLengthImageByIdURL + "/" + Id;
                    var result = httpClient.GetAsync(url);
                    if (result != null && result.Result != null && result.Result.Content != null)
                    {
                        if (result.Result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var json = result.Result.Content.ReadAsStringAsync().Result;
                            itemAux = JsonConvert.DeserializeObject<ORTHOTICTOPCOVERLENGTHIMAGE>(json);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
            return itemAux;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Undoes pending work in the shared context so that a later SaveChanges will not write it.
        /// Added entries are detached; Modified and Deleted entries return to Unchanged. Entries
        /// that are already Unchanged or Detached are left as they are.
        /// </summary>
        public static void RejectChanges()
        {
            bool hasChanges = ctx.ChangeTracker.HasChanges();
            // The loop covers every entry the context tracks, not only products, so pending
            // changes from other methods are discarded too.
            foreach (var entry in ctx.ChangeTracker.Entries())
            {
                switch (entry.State)
                {
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        entry.State = EntityState.Modified; //Revert changes made to deleted entity.
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Added:
                        // Detaching removes the added object from the context, so the next
                        // SaveChanges does not insert it.
                        entry.State = EntityState.Detached;
                        break;
                }
            }
        }

        /// <summary>
        /// Sends null as an empty string and any other value as its ToString text, so every JSON
        /// field is a string. For example, an int 42 becomes "42", and a missing phone becomes "".
        /// </summary>
        private static string JsonText(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
        #endregion
        #endregion
    }
}
