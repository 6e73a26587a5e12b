/*
 * Reads and writes a license database of accounts, users, devices, scan review comments, scans,
 * orders and order statuses through an Entity Framework context on a Firebird connection. Every
 * public method builds its own context with CreateContext and disposes it before returning, so
 * calls share no state and can come in any order. The write methods upsert by key: they look a row
 * up, create it if it is missing or overwrite its fields if found, then commit with one
 * SaveChanges. Most writers log any exception through LoggerAsync and return false, while the
 * readers return the first match (or null) or a list.
 */
using welvario.logger;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Reflection;
using LicenseManager.DAL;
using System.Data.Entity;
using obdavio.entity.products;

namespace LicenseManager.DAL
{
    public class LicenseController
    {
        /// <summary>
        /// Inserts one new DEVICE row for each entry, each with a fresh GUID string as ID, and
        /// commits them all with one SaveChanges after the loop. The account each device belongs to
        /// comes from that entry's AccountNo. An empty array still calls SaveChanges and returns
        /// true; any exception is logged and yields false.
        /// </summary>
        public bool AddDevices(ElveVan.DeviceInfo[] devices, string accountNumber)
        {
            try
            {
                using (var eContext = CreateContext())
                {
                    foreach (var deviceInfo in devices)
                    {
                        DEVICE device = new DEVICE();

                        device.ID = Guid.NewGuid().ToString();
                        device.SERIALNUMBER = deviceInfo.SerialNumber;
                        device.ACCOUNTNO = deviceInfo.AccountNo;
                        device.DEVICENAME = deviceInfo.DeviceName;
                        device.DEVICETYPE = deviceInfo.DeviceType;
                        device.DEVICEXML = deviceInfo.DeviceXML;
                        device.EXPIREDATE = deviceInfo.ExpireDate;
                        device.LICENSE = deviceInfo.License;

                        eContext.DEVICEs.Add(device);
                    }

                    // Saving once after the loop means a failure on any row leaves none of the
                    // batch stored.
                    eContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes every DEVICE whose ACCOUNTNO equals accountNumber and commits in one
        /// SaveChanges. Returns true when no device matches, and false only when an exception is
        /// caught and logged.
        /// </summary>
        public bool DeleteAllDevices(string accountNumber)
        {
            try
            {
                using (var eContext = CreateContext())
                {
                    foreach (DEVICE device in eContext.DEVICEs.Where(d => d.ACCOUNTNO == accountNumber))
                    {
                        eContext.DEVICEs.Remove(device);
                    }

                    eContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates the ACCOUNT for accountInfo.AccountNumber if none exists, otherwise overwrites
        /// its password, registration date, name and status code.
        /// </summary>
        public bool UpdateAccount(ElveVan.CustomerAccountInfo accountInfo)
        {
            try
            {
                // A name longer than 50 characters is cut to its first 49. For example, a
                // 60-character name is stored as 49 characters, while a name of exactly 50 is kept
                // whole. A null name throws here, and the catch below turns that into false.
                string accountName = accountInfo.AccountName.Length > 50 ? accountInfo.AccountName.Substring(0, 49) : accountInfo.AccountName;
                // Same rule for the password with a limit of 100: anything longer keeps its first
                // 99 characters.
                string servicePassword = accountInfo.ServicePassword.Length > 100 ? accountInfo.ServicePassword.Substring(0, 99) : accountInfo.ServicePassword;

                using (var eContext = CreateContext())
                {
                    // The lookup runs against the database, so the upsert decision rests on
                    // whether a row with this account number is already stored.
                    var account = eContext.ACCOUNTs.FirstOrDefault(a => a.ACCOUNTNO == accountInfo.AccountNumber);
                    if (account == null)
                    {
                        account = new ACCOUNT
                        {
                            ACCOUNTNO = accountInfo.AccountNumber,
                            SERVICEPASSWORD = servicePassword,
                            REGISTRATIONDATE = accountInfo.RegistrationDate,
                            ACCOUNTNAME = accountName,
                            STATUSCODE = accountInfo.StatusCode,
                        };
                        eContext.ACCOUNTs.Add(account);
                    }
                    else
                    {
                        account.SERVICEPASSWORD = servicePassword;
                        account.REGISTRATIONDATE = accountInfo.RegistrationDate;
                        account.ACCOUNTNAME = accountName;
                        account.STATUSCODE = accountInfo.StatusCode;
                    }

                    eContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Upserts the account's AdminUser into USERs, keyed by the string form of
        /// AdminUser.UserId. Both branches copy the same set of fields, and a new row also gets
        /// USERID, so a field added to one branch must be added to the other. activeLanguage comes
        /// from the caller, not from accountInfo.
        /// </summary>
        public bool UpdateAdminUser(ElveVan.CustomerAccountInfo accountInfo, string activeLanguage)     
        {
            try
            {
                using (var eContext = CreateContext())
                {
                    string userId = accountInfo.AdminUser.UserId.ToString();
                    var user = eContext.USERs.FirstOrDefault(u => u.USERID == userId);
                    if (user == null)
                    {
                        user = new USER();
                        user.USERID = userId;
                        user.ACCESSTYPE = accountInfo.AdminUser.AccessType;
                        user.ACCOUNTNUMBER = accountInfo.AdminUser.AccountNumber;
                        user.CELL = accountInfo.AdminUser.Cell;
                        user.CITY = accountInfo.AdminUser.City;
                        user.CLINIC = accountInfo.AdminUser.Clinic;
                        user.COUNTRY = accountInfo.AdminUser.Country;
                        user.CREATEDDATE = accountInfo.AdminUser.CreatedDate;
                        user.DELETIONCODE =  accountInfo.AdminUser.DeletionCode;
                        user.EMAILADDRESS1 = accountInfo.AdminUser.EmailAddress1;
                        user.EMAILADDRESS2 = accountInfo.AdminUser.EmailAddress2;
                        user.FAX = accountInfo.AdminUser.Fax;
                        user.FIRSTNAME = accountInfo.AdminUser.FirstName;
                        user.GENDER = accountInfo.AdminUser.Gender;
                        user.LASTNAME = accountInfo.AdminUser.LastName;
                        user.LINE1 = accountInfo.AdminUser.Line1;
                        user.LINE2 = accountInfo.AdminUser.Line2;
                        user.LINE3 = accountInfo.AdminUser.Line3;
                        user.PASSWORD = accountInfo.AdminUser.Password;
                        user.PHONE1 = accountInfo.AdminUser.Phone1;
                        user.PHONE2 = accountInfo.AdminUser.Phone2;
                        user.POSTALCODE = accountInfo.AdminUser.PostalCode;
                        user.PROFESSION = accountInfo.AdminUser.Profession;
                        user.SALUTATION = accountInfo.AdminUser.Salutation;
                        user.STATEORPROVINCE = accountInfo.AdminUser.StateOrProvince;
                        user.USERNAME = accountInfo.AdminUser.UserName;
                        // TDATE falls back to CreatedDate when the incoming TDate is null, so a
                        // stored user always gets the creation date rather than an empty TDATE in
                        // that case.
                        if (!accountInfo.AdminUser.TDate.HasValue)
                        {
                            user.TDATE = accountInfo.AdminUser.CreatedDate;
                        }
                        else
                        {
                            user.TDATE = accountInfo.AdminUser.TDate;
                        }
                        user.ACTIVELANGUAGE = activeLanguage;

                        eContext.USERs.Add(user);
                    }
                    else
                    {
                        user.ACCESSTYPE = accountInfo.AdminUser.AccessType;
                        user.ACCOUNTNUMBER = accountInfo.AdminUser.AccountNumber;
                        user.CELL = accountInfo.AdminUser.Cell;
                        user.CITY = accountInfo.AdminUser.City;
                        user.CLINIC = accountInfo.AdminUser.Clinic;
                        user.COUNTRY = accountInfo.AdminUser.Country;
                        user.CREATEDDATE = accountInfo.AdminUser.CreatedDate;
                        user.DELETIONCODE = accountInfo.AdminUser.DeletionCode;
                        user.EMAILADDRESS1 = accountInfo.AdminUser.EmailAddress1;
                        user.EMAILADDRESS2 = accountInfo.AdminUser.EmailAddress2;
                        user.FAX = accountInfo.AdminUser.Fax;
                        user.FIRSTNAME = accountInfo.AdminUser.FirstName;
                        user.GENDER = accountInfo.AdminUser.Gender;
                        user.LASTNAME = accountInfo.AdminUser.LastName;
                        user.LINE1 = accountInfo.AdminUser.Line1;
                        user.LINE2 = accountInfo.AdminUser.Line2;
                        user.LINE3 = accountInfo.AdminUser.Line3;
                        user.PASSWORD = accountInfo.AdminUser.Password;
                        user.PHONE1 = accountInfo.AdminUser.Phone1;
                        user.PHONE2 = accountInfo.AdminUser.Phone2;
                        user.POSTALCODE = accountInfo.AdminUser.PostalCode;
                        user.PROFESSION = accountInfo.AdminUser.Profession;
                        user.SALUTATION = accountInfo.AdminUser.Salutation;
                        user.STATEORPROVINCE = accountInfo.AdminUser.StateOrProvince;
                        user.USERNAME = accountInfo.AdminUser.UserName;
                        // Same TDATE fallback as for a new user.
                        if (!accountInfo.AdminUser.TDate.HasValue)
                        {
                            user.TDATE = accountInfo.AdminUser.CreatedDate;
                        }
                        else
                        {
                            user.TDATE = accountInfo.AdminUser.TDate;
                        }
                        user.ACTIVELANGUAGE = activeLanguage;
                    }

                    eContext.SaveChanges();
                }              
           
                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Copies only the status code onto an existing account. If no account has that number,
        /// nothing changes, SaveChanges still runs, and the method returns true.
        /// </summary>
        public bool UpdateAccountStatus(ElveVan.CustomerAccountInfo accountInfo)
        {
            try
            {
                using (var eContext = CreateContext())
                {
                    var account = eContext.ACCOUNTs.FirstOrDefault(a => a.ACCOUNTNO == accountInfo.AccountNumber);
                    if (account != null)
                    {
                        // The comparison only skips an assignment that would leave the value the
                        // same.
                        if(account.STATUSCODE != accountInfo.StatusCode)
                        {
                            account.STATUSCODE = accountInfo.StatusCode;
                        }
                    }

                    eContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Joins the user to the account whose ACCOUNTNO matches the user's ACCOUNTNUMBER and
        /// returns that account, or null when the user or the account is absent. The context is
        /// disposed before the caller gets the entity, so the entity is no longer tracked by it.
        /// </summary>
        public ACCOUNT GetUserAccount(string userId)
        {
            using (var eContext = CreateContext())
            {
                var account = (from u in eContext.USERs
                               join a in eContext.ACCOUNTs on u.ACCOUNTNUMBER equals a.ACCOUNTNO
                               where u.USERID == userId
                               select a).FirstOrDefault();

                return account;
            }
        }

        /// <summary>
        /// Finds the newest TDATE among review comments written by users of the given account,
        /// counting only rows with PARTYID 1 and a non-null TDATE. Returns null when no such
        /// comment exists.
        /// </summary>
        public DateTime? GetScanReviewCommentLastDate(string accountNumber)
        {
            SCANREVIEWCOMMENT scanReviewComment;

            using (var eContext = CreateContext())
            {
                scanReviewComment = (from s in eContext.SCANREVIEWCOMMENTs
                                     join u in eContext.USERs on s.USERID equals u.USERID
                                     where u.ACCOUNTNUMBER == accountNumber && s.PARTYID == 1 && s.TDATE != null
                                     orderby s.TDATE descending
                                     select s).FirstOrDefault();
            }

            // The query already filters out null TDATE, so this check mainly covers the case where
            // no row was found.
            if (scanReviewComment != null && scanReviewComment.TDATE != null)
            {
                return scanReviewComment.TDATE;
            }

            return null;
        }

        /// <summary>
        /// Upserts each incoming comment by CommentId and then marks every scan those comments
        /// refer to as reviewed. All of this is committed by the single SaveChanges at the end, so
        /// the comments and the scan updates are stored together or not at all. A null array
        /// returns false at once. Only SaveChanges is inside the try, so an exception thrown by a
        /// lookup reaches the caller instead of being logged.
        /// </summary>
        public bool UpdateScanReviewComments(ElveVan.ScanReviewCommentInfo[] comments)
        {
            if (comments == null)
            {
                return false;
            }

            // Distinct ensures that a scan with several comments in the batch is looked up and
            // updated once.
            var scans = (comments.Select(r => r.ScanId)).Distinct().ToArray();

            using (var eContext = CreateContext())
            {
                foreach (ElveVan.ScanReviewCommentInfo r in comments)
                {
                    var commentId = r.CommentId.ToString();
                    var scanReviewComment = eContext.SCANREVIEWCOMMENTs.FirstOrDefault(s => s.COMMENTID == commentId);
                    if (scanReviewComment != null)
                    {
                        scanReviewComment.COMMENTS = r.Comments;
                        // UPDATEDON is stamped with the local server time, while TDATE takes the
                        // UpdatedOn value from the incoming record, so the two can differ.
                        scanReviewComment.UPDATEDON = DateTime.Now;
                        scanReviewComment.PARTY = r.Party;
                        scanReviewComment.FLAG = r.Flag;
                        scanReviewComment.TDATE = r.UpdatedOn;
                    }
                    else
                    {
                        scanReviewComment = new SCANREVIEWCOMMENT
                        {
                            COMMENTID = commentId,
                            PARTYID = r.PartyId,
                            USERID = r.UserId.ToString(),
                            SCANID = r.ScanId.ToString(),
                            COMMENTS = r.Comments,
                            UPDATEDON = DateTime.Now,
                            FLAG = r.Flag,
                            PARTY = r.Party,
                            TDATE = r.UpdatedOn
                        };

                        eContext.SCANREVIEWCOMMENTs.Add(scanReviewComment);
                    }
                }

                // Scan ids that match no SCAN row are skipped without error.
                foreach (var scanId in scans)
                {
                    var scan = scanId.ToString();
                    var existingScan = eContext.SCANs.FirstOrDefault(a => a.SCANID == scan);

                    if (existingScan != null)
                    {
                        existingScan.REVIEWDATE = DateTime.Now;
                        // REVIEWSTATE is set to 1 and REVIEWDATE to the current time for each
                        // matched scan.
                        existingScan.REVIEWSTATE = 1;
                    }
                }

                try
                {
                    eContext.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the first account with this account number, or null if there is none.
        /// </summary>
        public ACCOUNT GetAccount(string accountNumber)
        {
            using (var eContext = CreateContext())
            {
                return eContext.ACCOUNTs.FirstOrDefault(a => a.ACCOUNTNO == accountNumber);
            }
        }

        public USER GetUser(string userId)
        {
            using (var eContext = CreateContext())
            {
                return eContext.USERs.FirstOrDefault(u => u.USERID == userId);
            }
        }

        /// <summary>
        /// Returns the first user of the account whose ACCESSTYPE is "A", or null. If several users
        /// match, which one is returned is not fixed, because the query has no ordering.
        /// </summary>
        public USER GetAdminUser(string accountNumber)
        {
            using (var eContext = CreateContext())
            {
                return eContext.USERs.FirstOrDefault(u => u.ACCOUNTNUMBER == accountNumber && u.ACCESSTYPE == "A");
            }
        }

        /// <summary>
        /// Looks a user up by EMAILADDRESS1 when isEmail is true, and by USERNAME otherwise.
        /// EMAILADDRESS2 is never searched.
        /// </summary>
        public USER GetUserByUserNameOrEmailAddress(string verbstring, bool isEmail)
        {
            using (var eContext = CreateContext())
            {
                if (isEmail)
                {
                    return eContext.USERs.FirstOrDefault(u => u.EMAILADDRESS1 == verbstring);
                }

                return eContext.USERs.FirstOrDefault(u => u.USERNAME == verbstring);
            }
        }

        /// <summary>
        /// Returns the DEVICEXML values of every type-2 device on the user's account. An unknown
        /// user gives an empty array.
        /// </summary>
        public string[] GetDeviceXMLs(string userId)
        {
            using (var eContext = CreateContext())
            {
                var devices = (from u in eContext.USERs
                               join d in eContext.DEVICEs on u.ACCOUNTNUMBER equals d.ACCOUNTNO
                               where u.USERID == userId && d.DEVICETYPE == 2
                               select d.DEVICEXML).ToArray();

                return devices;
            }
        }


        /// <summary>
        /// DEVICETYPE 0 means no type filter: it returns all devices on the user's account. Any
        /// other value returns only devices of that type. Both branches sort by expiry date, then
        /// type, then serial number, so the soonest-expiring devices come first.
        /// </summary>
        public List<DEVICE> GetDevices(string userId, int DEVICETYPE)
        {
            using (var eContext = CreateContext())
            {
                if (DEVICETYPE != 0)
                {
                    var devices = (from u in eContext.USERs
                                   join d in eContext.DEVICEs on u.ACCOUNTNUMBER equals d.ACCOUNTNO
                                   where u.USERID == userId && d.DEVICETYPE == DEVICETYPE
                                   orderby d.EXPIREDATE, d.DEVICETYPE, d.SERIALNUMBER
                                   select d).ToList();

                    return devices;
                }
                else
                {
                    var devices = (from u in eContext.USERs
                                   join d in eContext.DEVICEs on u.ACCOUNTNUMBER equals d.ACCOUNTNO
                                   where u.USERID == userId
                                   orderby d.EXPIREDATE, d.DEVICETYPE, d.SERIALNUMBER
                                   select d).ToList();

                    return devices;
                }
            }
        }

        /// <summary>
        /// Returns the device with this serial number, but only if it belongs to the account of the
        /// given user. A serial number on another account gives null.
        /// </summary>
        public DEVICE GetDevice(string SERIALNUMBER, string userId)
        {
            using (var eContext = CreateContext())
            {
                var devices = (from u in eContext.USERs
                               join d in eContext.DEVICEs on u.ACCOUNTNUMBER equals d.ACCOUNTNO
                               where u.USERID == userId && d.SERIALNUMBER == SERIALNUMBER
                               select d).FirstOrDefault();

                return devices;
            }
        }

        /// <summary>
        /// Overwrites the number, status, update time, shipping date, carrier and tracking number
        /// of an existing order. An unknown OrderId is ignored. The method returns true whether or
        /// not any order matched. There is no try/catch here, so a database exception reaches the
        /// caller instead of giving false.
        /// </summary>
        public bool UpdateOrder(ElveVan.OrderInfo orderInfo)
        {
            using (var eContext = CreateContext())
            {
                var orderId = orderInfo.OrderId.ToString();
                var existingOrder = eContext.ORDERs.FirstOrDefault(o => o.ORDERID == orderId);

                if (existingOrder != null)
                {
                    existingOrder.ORDERNUMBER = orderInfo.OrderNumber;
                    existingOrder.ORDERSTATUS = orderInfo.OrderStatus;
                    existingOrder.UPDATEDON = orderInfo.UpdatedOn;
                    existingOrder.SHIPPEDDATE = orderInfo.ShippedDate;
                    existingOrder.SHIPVIA = orderInfo.ShipVia;
                    existingOrder.TRACKNUMBER = orderInfo.TrackNumber;

                    eContext.SaveChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns orders whose status is at least 2 and below 100, and whose DELETIONCODE is not
        /// 2. For example, status 2 is included while 1 and 100 are not.
        /// </summary>
        public List<ORDER> GetUnShippedOrders()
        {
            using (var eContext = CreateContext())
            {
                var orderRequests = (from o in eContext.ORDERs
                                     where (o.DELETIONCODE != 2 && o.ORDERSTATUS >= 2 && o.ORDERSTATUS < 100)
                                     select o).ToList();

                return orderRequests;
            }
        }

        /// <summary>
        /// Upserts an ORDERSTATUS row by statusId. A new row gets FLAG "U". An existing row keeps
        /// its flag and has only its name and filter display replaced, and only when one of them
        /// differs. Returns false only on a logged exception.
        /// </summary>
        public bool UpdateOrderStatus(int statusId, string statusName, string statusDisplay)
        {
            try
            {
                using (var eContext = CreateContext())
                {
                    var existingStatus = eContext.ORDERSTATUS.FirstOrDefault(s => s.STATUSID == statusId);

                    if (existingStatus == null)
                    {
                        existingStatus = new ORDERSTATU();

                        existingStatus.STATUSID = statusId;
                        existingStatus.STATUS = statusName;
                        existingStatus.FILTERDISPLAY = statusDisplay;
                        existingStatus.FLAG = "U";

                        eContext.ORDERSTATUS.Add(existingStatus);
                    }
                    else if (existingStatus.STATUS != statusName || existingStatus.FILTERDISPLAY != statusDisplay)
                    {
                        existingStatus.STATUS = statusName;
                        existingStatus.FILTERDISPLAY = statusDisplay;
                    }

                    eContext.SaveChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a new LicenseEntities context for one unit of work. Callers own it and dispose it
        /// through their using blocks.
        /// </summary>
        public LicenseEntities CreateContext()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(LicenseController));

            var metadataWorkspace = new MetadataWorkspace(
               new[] { "res://*/" },
               new[] { assembly });

            // The Firebird connection string is read from HelperDAC on every call, so a change
            // there takes effect on the next context that is created.
            FirebirdSql.Data.FirebirdClient.FbConnection fbConnection = new FirebirdSql.Data.FirebirdClient.FbConnection(DataAccess.HelperDAC.GetConnectionString());

            LicenseEntities eContext;

            // Wrapping the Firebird connection in an EntityConnection with the loaded metadata
            // lets the context map its entity sets onto the Firebird tables without a named
            // connection-string entry.
            eContext = new LicenseEntities(new EntityConnection(metadataWorkspace, fbConnection));

            return eContext;
        }
    }
}
