/*
 * Receives update notices from an Azure Service Bus topic subscription, or takes a build-version
 * response fetched by HTTP POST, then downloads a 7z package into an OBDAVIO folder under common
 * application data, checks it, extracts it with a bundled 7z.exe and records the result through
 * BelleRoDBAccess. TriggerReceiver first makes sure a subscription name exists, then MainAsync
 * registers ProcessMessagesAsync and keeps the receiver alive until a key is pressed. Both
 * download paths write the same static PackageDetails fields, so whichever runs last decides the
 * current package. The message path completes a message after a successful extraction or when it
 * rejects the package.
 */
using Microsoft.Azure.ServiceBus;
using Microsoft.ServiceBus;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SevenZip;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TCSAppBase;

namespace BelleRo
{
    class DownloadPackage
    {
        /// <summary>
        /// Set by MainAsync and used by ProcessMessagesAsync to complete messages, so handlers
        /// depend on MainAsync having created it first.
        /// </summary>
        private static ISubscriptionClient subscriptionClient;
        static string serviceBusConnectionString = ConfigurationManager.AppSettings["Microsoft.ServiceBus.ConnectionString"];
        static string buildVersionApi = ConfigurationManager.AppSettings["BuildVersion"];
        static string topicName = ConfigurationManager.AppSettings["TopicName"];
        /// <summary>
        /// Folder of the running assembly; the 7zip subfolder with 7z.exe and 7z.dll is expected
        /// here.
        /// </summary>
        static string rootPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Every downloaded archive and extraction folder lives under this folder, and
        /// IsUnderFolder checks message-supplied names against it.
        /// </summary>
        static string zipDownloadPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OBDAVIO");

        /// <summary>
        /// A show state of 0 is the Win32 hide value, used by the constructor to hide the console.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int ShowWindow(int Handle, int showState);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GetConsoleWindow();

        /// <summary>
        /// Hides the console window as soon as an instance is created.
        /// </summary>
        public DownloadPackage()
        {
            ShowWindow(GetConsoleWindow(), 0);
        }

        /// <summary>
        /// The subscription name must be resolved before MainAsync, because MainAsync builds the
        /// SubscriptionClient from PackageDetails.SubcriberName; this call blocks the caller until
        /// MainAsync returns, i.e. until a key press.
        /// </summary>
        internal static void TriggerReceiver()
        {
            Logger.Applog.Write("Start Receiver..");
            DownloadPackage.GetSubcribtionName();

            MainAsync().GetAwaiter().GetResult();
        }
        /// <summary>
        /// RegisterMessageHandler returns at once, so the Console.ReadKey in finally is what keeps
        /// messages flowing; after a key press the client is closed and no more messages arrive. If
        /// setup throws, the error is printed and it still waits for the key.
        /// </summary>
        private static async Task MainAsync()
        {
            try
            {
                subscriptionClient = new SubscriptionClient(serviceBusConnectionString, topicName, PackageDetails.SubcriberName);

                // One call at a time keeps concurrent messages from overwriting the shared
                // PackageDetails fields; with AutoComplete off, each message stays on the
                // subscription until CompleteAsync is called in ProcessMessagesAsync.
                var messageHandlerOptions = new MessageHandlerOptions(ExceptionReceivedHandler)
                {
                    MaxConcurrentCalls = 1,
                    AutoComplete = false
                };

                subscriptionClient.RegisterMessageHandler(ProcessMessagesAsync, messageHandlerOptions);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                Logger.Applog.Write("Listening for update..");
                Console.ReadKey();
                if (subscriptionClient != null)
                {
                    await subscriptionClient.CloseAsync();
                }
            }
        }

        /// <summary>
        /// Expects a UTF-8 JSON body with keys url, Checksum, password, InstallationCommand, name,
        /// MinimumVersiontoUpgradeInfo and buildVersion; a missing key gives null, and a body that
        /// is not JSON makes Parse throw out of the handler.
        /// </summary>
        private static async Task ProcessMessagesAsync(Message message, CancellationToken token)
        {
            //Process the message.
            Logger.Applog.Write("Receiving update..");
            JObject jsondynamic = JObject.Parse(Encoding.UTF8.GetString(message.Body));
            PackageDetails.DownloadUrl = (string)jsondynamic.SelectToken("url");
            PackageDetails.Checksum = (string)jsondynamic.SelectToken("Checksum");
            PackageDetails.Password = (string)jsondynamic.SelectToken("password");
            PackageDetails.InstallationCommand = (string)jsondynamic.SelectToken("InstallationCommand");
            // The archive file name is the name token plus .7z, e.g. name "pkg-2.1" gives
            // "pkg-2.1.7z"; a missing name gives just ".7z".
            PackageDetails.PackageName = (string)jsondynamic.SelectToken("name") + ".7z";
            PackageDetails.MinimumVersion = (string)jsondynamic.SelectToken("MinimumVersiontoUpgradeInfo");
            PackageDetails.BuildVersion = (string)jsondynamic.SelectToken("buildVersion");

            string installedVersion = BelleRoDBAccess.GetInstalledVersion();

            Logger.Applog.Write("Download Url: " + PackageDetails.DownloadUrl);
            Logger.Applog.Write("Package Name: " + PackageDetails.PackageName);
            Logger.Applog.Write("Build Version: " + PackageDetails.BuildVersion);
            Logger.Applog.Write("Minimum Version: " + PackageDetails.MinimumVersion);
            Logger.Applog.Write("Installed Version: " + installedVersion);

            // Only a strictly newer build is downloaded; equal, older or missing versions go to
            // the else branch, which completes the message so it is not delivered again.
            var isHigerVersion = IsHigherVersion(PackageDetails.BuildVersion, installedVersion);
            if (isHigerVersion)
            {
                string packageName = PackageDetails.PackageName;
                string buildVersion = PackageDetails.BuildVersion;
                Logger.Applog.Write("Package Name: " + packageName);
                Logger.Applog.Write("Build Version: " + buildVersion);

                // Both paths come from the message's name token, so a name such as "..\x" could
                // resolve outside zipDownloadPath; the check below rejects that case.
                string extractPath = Path.Combine(zipDownloadPath, (string)jsondynamic.SelectToken("name"));
                string targetZipFile = zipDownloadPath + "\\" + packageName;
                Logger.Applog.Write("Package Extract Path: " + extractPath);
                Logger.Applog.Write("Target Zip File: " + targetZipFile);

                // A rejected name is logged and its message completed before throwing, so the same
                // message is not retried.
                if (!IsUnderFolder(zipDownloadPath, extractPath) || !IsUnderFolder(zipDownloadPath, targetZipFile))
                {
                    Logger.Applog.Write("Package name is not a valid file name: " + packageName);
                    await subscriptionClient.CompleteAsync(message.SystemProperties.LockToken);
                    throw new InvalidOperationException("Package name validation failed");
                }

                PackageDetails.PackagePath = targetZipFile;
                PackageDetails.ExtractPath = extractPath;

                if (!Directory.Exists(zipDownloadPath))
                {
                    Directory.CreateDirectory(zipDownloadPath);
                }

                //delete all .7z file
                foreach (string zipFile in Directory.GetFiles(zipDownloadPath, "*.7z", SearchOption.TopDirectoryOnly))
                {
                    DeleteFile(zipFile);
                }

                //package extracted files
                DeleteFiles(PackageDetails.ExtractPath);

                using (WebClient client = new WebClient())
                {
                    Logger.Applog.Write("Downloading update..");
                    // Overwrites PackagePath; a download failure throws out of the handler before
                    // any completion.
                    client.DownloadFile(PackageDetails.DownloadUrl, PackageDetails.PackagePath);

                    // Despite its name, this holds whether SevenZipSharp could open and check the
                    // archive with the given password.
                    var isZipLockExpired = IsPasswordProtectedZipFile(PackageDetails.PackagePath, PackageDetails.Password);
                    Logger.Applog.Write("Is Password Protected?: " + isZipLockExpired.ToString());

                    // Compares the file's lowercase hex SHA-256 with the message's Checksum using
                    // exact string equality, so the checksum must be sent in lowercase hex.
                    var IsValidHash = CompareFiles(PackageDetails.PackagePath, PackageDetails.Checksum);
                    Logger.Applog.Write("Is Valid Hash?: " + IsValidHash.ToString());
                    if (isZipLockExpired == true)
                    {
                        if (IsValidHash == true) //check hash value
                        {
                            try
                            {
                                Directory.CreateDirectory(PackageDetails.ExtractPath);
                                Logger.Applog.Write("Zip File Extraction Process Started");
                                var info = new ProcessStartInfo();
                                info.FileName = Path.Combine(rootPath, "7zip\\7z.exe");
                                // Runs "7z x <archive> -p<password> -o<folder>", each value
                                // wrapped by QuoteArgument; -p and -o take their value with no
                                // space, so the quoted value follows the switch directly.
                                info.Arguments = "x " + QuoteArgument(PackageDetails.PackagePath) + " -p" + QuoteArgument((string)jsondynamic.SelectToken("password")) + " -o" + QuoteArgument(PackageDetails.ExtractPath) + " ";
                                info.WindowStyle = ProcessWindowStyle.Hidden;
                                var extractProcess = Process.Start(info);
                                // Blocks the handler until 7z finishes; any non-zero exit code is
                                // thrown into the catch below.
                                extractProcess.WaitForExit();
                                if (extractProcess.ExitCode != 0)
                                {
                                    throw new Exception("Zip file extraction failed with exit code " + extractProcess.ExitCode);
                                }
                                Logger.Applog.Write("Zip File Extraction Completed");

                                //complete the message. messages is deleted from the subscription. 
                                await subscriptionClient.CompleteAsync(message.SystemProperties.LockToken);
                                TaskTrayApplicationContext.ShowBalloonTip();
                                BelleRoDBAccess.UpdateDownloadDetail(PackageDetails.BuildVersion, PackageDetails.MinimumVersion, PackageDetails.ExtractPath, false, true);

                                if (extractProcess.HasExited == false)
                                {
                                    Logger.Applog.Write("Kill extraction process..");
                                    extractProcess.Kill();
                                }

                                // Only the archive is removed; the extracted folder stays for
                                // later use.
                                DeleteFile(PackageDetails.PackagePath);
                            }
                            catch (Exception e)
                            {
                                // Any failure in the try block, including completion or the
                                // database update, deletes the archive and throws a new exception
                                // that keeps only the logged message text.
                                DeleteFile(PackageDetails.PackagePath);
                                Logger.Applog.Write("Error: " + e.Message);
                                throw new Exception("Zip file download/extraction/lock expired error");
                            }
                        }
                        else
                        {
                            // On a hash mismatch the archive is deleted and the message completed
                            // so it is not retried, then the failure is thrown to the message
                            // pump.
                            DeleteFile(PackageDetails.PackagePath);
                            Logger.Applog.Write("Hash validation failed");
                            await subscriptionClient.CompleteAsync(message.SystemProperties.LockToken);
                            throw new InvalidOperationException("Hash validation failed");
                        }
                    }
                    else
                    {
                        // The archive could not be checked with the given password: same cleanup,
                        // completion and throw as a hash failure.
                        DeleteFile(PackageDetails.PackagePath);
                        Logger.Applog.Write("Password validation failed");
                        await subscriptionClient.CompleteAsync(message.SystemProperties.LockToken);
                        throw new InvalidOperationException("Password validation failed");
                    }
                }
                Logger.Applog.Write("Download Completed!");
            }
            else
            {
                Logger.Applog.Write("Nothing Download!");
                await subscriptionClient.CompleteAsync(message.SystemProperties.LockToken);
            }
        }

        /// <summary>
        /// Expects a JSON array wrapping one JSON string that itself holds an array of build
        /// objects, e.g. ["[{\"build_version\":\"2.1\",...}]"]; the outer brackets are trimmed and
        /// the string is deserialized twice. Returns true after extraction, false when nothing is
        /// offered, and throws on download, hash or extraction failure.
        /// </summary>
        internal static bool DownloadPackageFromAzureSQL(string installedVersion, string responseFromServer)
        {
            dynamic buildVersionJson = JsonConvert.DeserializeObject(responseFromServer.TrimStart('[').TrimEnd(']'));

            if (buildVersionJson != null)
            {
                // The first deserialize yields the inner JSON text, so this second call turns it
                // into the array of builds.
                dynamic buildVersions = JsonConvert.DeserializeObject(buildVersionJson);
                if (buildVersions.Count > 0)
                {
                    // The break means only the first build in the array is used.
                    foreach (var build in buildVersions)
                    {
                        #region object values
                        PackageDetails.Checksum = build.checksum;
                        PackageDetails.BuildVersion = build.build_version;
                        PackageDetails.DownloadUrl = build.cdn_bloburl;
                        PackageDetails.MinimumVersion = build.minimum_version;
                        PackageDetails.InstallationCommand = build.install_command;
                        PackageDetails.Password = build.zip_password;
                        #endregion
                        break;
                    }
                    // Paths come from the URL's file name, e.g. .../pkg-2.1.7z gives PackagePath
                    // pkg-2.1.7z and ExtractPath pkg-2.1, both in zipDownloadPath.
                    var downloadUrl = new Uri(PackageDetails.DownloadUrl);
                    PackageDetails.PackagePath = zipDownloadPath + "\\" + Path.GetFileName(downloadUrl.LocalPath);
                    PackageDetails.ExtractPath = zipDownloadPath + "\\" + Path.GetFileNameWithoutExtension(downloadUrl.LocalPath);

                    //package extracted files
                    DeleteFiles(PackageDetails.ExtractPath);

                    using (WebClient client = new WebClient())
                    {
                        Logger.Applog.Write("Downloading package..");
                        if (!Directory.Exists(zipDownloadPath))
                        {
                            Directory.CreateDirectory(zipDownloadPath);
                        }
                        client.DownloadFile(PackageDetails.DownloadUrl, PackageDetails.PackagePath);
                        // An empty checksum is treated the same as a mismatch: the archive is
                        // deleted and an exception is thrown.
                        if (string.IsNullOrEmpty(PackageDetails.Checksum) || !CompareFiles(PackageDetails.PackagePath, PackageDetails.Checksum))
                        {
                            DeleteFile(PackageDetails.PackagePath);
                            Logger.Applog.Write("Hash validation failed");
                            throw new InvalidOperationException("Hash validation failed");
                        }
                        try
                        {
                            Directory.CreateDirectory(PackageDetails.ExtractPath);
                            Logger.Applog.Write("Extract Package..");
                            var info = new ProcessStartInfo();
                            info.FileName = System.IO.Path.Combine(rootPath, "7zip\\7z.exe");
                            // Uses the same 7z command form as the message path, with the password
                            // taken from the build's zip_password.
                            info.Arguments = "x " + QuoteArgument(PackageDetails.PackagePath) + " -p" + QuoteArgument(PackageDetails.Password) + " -o" + QuoteArgument(PackageDetails.ExtractPath) + " ";
                            info.WindowStyle = ProcessWindowStyle.Hidden;
                            var extractProcess = Process.Start(info);
                            extractProcess.WaitForExit();
                            if (extractProcess.ExitCode != 0)
                            {
                                throw new Exception("Zip file extraction failed with exit code " + extractProcess.ExitCode);
                            }
                            Logger.Applog.Write("Zip File Extraction Completed");

                            if (extractProcess.HasExited == false)
                            {
                                Logger.Applog.Write("Kill extraction process..");
                                extractProcess.Kill();
                                System.Threading.Thread.Sleep(1000);
                            }
                            // Records the build only after 7z exits with code 0.
                            BelleRoDBAccess.UpdateDownloadDetail(PackageDetails.BuildVersion, PackageDetails.MinimumVersion, PackageDetails.ExtractPath, false, true);

                            DeleteFile(PackageDetails.PackagePath);
                        }
                        catch (Exception e)
                        {
                            Logger.Applog.Write("Zip File Extract Error: " + e.Message);
                            throw new Exception("Zip file extraction error");
                        }
                    }
                }
                else
                {
                    Logger.Applog.Write("Minimum version '" + installedVersion + "' does not have any update..");
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the request body by string concatenation, e.g. installed "2.0" and build "2.1"
        /// give {"minimum_version":"2.0","build_version":"2.1"}; any exception yields an empty
        /// string instead of being thrown.
        /// </summary>
        internal static string GetResponse(string installedVersion, string buildVersion)
        {

            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(buildVersionApi);
                request.Method = "POST";
                request.ContentType = "application/json";

                Stream dataStream = request.GetRequestStream();
                string strDataStream = "{" + '"' + "minimum_version" + '"' + ":" + '"' + installedVersion + '"' + "," + '"' + "build_version" + '"' + ":" + '"' + buildVersion + '"' + "}";

                byte[] byteArray = Encoding.UTF8.GetBytes(strDataStream);
                dataStream.Write(byteArray, 0, byteArray.Length);

                var response = (HttpWebResponse)request.GetResponse();
                var responseFromServer = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                return responseFromServer;
            }
            catch (Exception e)
            {
                var message = e.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// True only when the computed hash and the expected value are equal character for
        /// character.
        /// </summary>
        private static bool CompareFiles(string filename, string existingHashValue)
        {
            bool match = false;
            string xstreamHash = GetChecksum(filename);

            if (existingHashValue.Equals(xstreamHash))
            {
                match = true;
            }
            return match;
        }
        /// <summary>
        /// Points SevenZipSharp at the bundled 7z.dll on each call, then opens the archive with the
        /// password; Check tests the archive and returns true only when it reads correctly.
        /// </summary>
        private static bool IsPasswordProtectedZipFile(string zipfilePath, string password)
        {
            SevenZip.SevenZipBase.SetLibraryPath(System.IO.Path.Combine(rootPath, "7zip\\7z.dll"));
            using (var extractor = new SevenZipExtractor(zipfilePath, password))
            {
                return extractor.Check();
            }
        }
        /// <summary>
        /// Hashes the whole file with SHA-256; BitConverter gives "AB-CD-..." which becomes 64
        /// lowercase hex characters such as "abcd...".
        /// </summary>
        private static string GetChecksum(string stream)
        {
            using (FileStream fs = File.OpenRead(stream))
            {
                SHA256Managed sha = new SHA256Managed();
                return BitConverter
                    .ToString(sha.ComputeHash(fs))
                    .Replace("-", String.Empty)
                    .ToLowerInvariant();
            }
        }
        /// <summary>
        /// Gives the base exactly one trailing separator so that a sibling such as
        /// C:\Data\OBDAVIO2\x does not match base C:\Data\OBDAVIO; the match ignores case. A path
        /// equal to the base itself returns false.
        /// </summary>
        private static bool IsUnderFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Escapes for the Windows command line: backslashes before a quote are doubled and the
        /// quote escaped, e.g. a\"b becomes a\\\"b; trailing backslashes are doubled so the closing
        /// quote stays a quote, e.g. c:\dir\ becomes "c:\dir\\". Null is treated as empty.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
        /// <summary>
        /// Logs exceptions reported by the message pump, including those thrown from
        /// ProcessMessagesAsync, and returns a completed task so receiving continues.
        /// </summary>
        private static Task ExceptionReceivedHandler(ExceptionReceivedEventArgs exceptionReceivedEventArgs)
        {
            Logger.Applog.Write($"Message handler encountered an exception {exceptionReceivedEventArgs.Exception}.");
            var context = exceptionReceivedEventArgs.ExceptionReceivedContext;

            return Task.CompletedTask;
        }
        /// <summary>
        /// Reuses the stored subscriber name; when none is stored, creates a subscription named by
        /// a new GUID on the topic and stores that name for later runs. If a subscription with that
        /// GUID already existed, the name stays empty.
        /// </summary>
        private static void GetSubcribtionName()
        {
            Logger.Applog.Write("Get Subscriber..");
            PackageDetails.SubcriberName = AppBaseSettings.ReadTcsSubscriberName();

            if (string.IsNullOrEmpty(PackageDetails.SubcriberName))
            {
                Guid _subcribeId = Guid.NewGuid();
                NamespaceManager namespaceManager = NamespaceManager.CreateFromConnectionString(serviceBusConnectionString);
                if (!namespaceManager.SubscriptionExists(topicName, _subcribeId.ToString()))
                {
                    namespaceManager.CreateSubscription(topicName, _subcribeId.ToString());
                    Logger.Applog.Write("subscriber created successfully...");
                    PackageDetails.SubcriberName = _subcribeId.ToString();
                    AppBaseSettings.WriteTcsSubscriberName(_subcribeId.ToString() ?? "");
                }
            }
            else
            {
                Logger.Applog.Write("subscriber already exist...");
            }
        }
        /// <summary>
        /// For a .7z file, which is matched case-insensitively, every running 7z process is killed
        /// first so the archive is not locked; a missing file does nothing and errors are logged,
        /// not thrown.
        /// </summary>
        internal static void DeleteFile(string deleteFile)
        {
            try
            {
                if (Path.GetExtension(deleteFile).ToUpperInvariant().Equals(".7Z")) { KillProcess("7z"); }
                if (File.Exists(deleteFile))
                {
                    Logger.Applog.Write("Delete File: " + deleteFile);
                    File.Delete(deleteFile);
                }

            }
            catch (Exception e)
            { Logger.Applog.Write("Delete file - error: " + e.Message); }
        }

        /// <summary>
        /// Deletes each subfolder and then the folder itself; nested folders listed by
        /// AllDirectories may already be gone with their parent, hence the Exists check. A missing
        /// folder does nothing and errors are only logged.
        /// </summary>
        internal static void DeleteFiles(string filesPath)
        {
            try
            {
                if (Directory.Exists(filesPath))
                {
                    var dicectories = Directory.GetDirectories(filesPath, "*", SearchOption.AllDirectories);
                    foreach (string dir in dicectories)
                    {
                        Logger.Applog.Write("Delete Files: " + filesPath);
                        if (Directory.Exists(dir))
                        {
                            Directory.Delete(dir, true);
                        }
                    }
                    Directory.Delete(filesPath, true);
                }
            }
            catch (Exception e)
            {
                Logger.Applog.Write("Exception: " + e.Message);
                Logger.Applog.Write("InnerException: " + e.InnerException?.Message);
            }
        }
        /// <summary>
        /// Kills every process with this name that is still running, not only ones this program
        /// started.
        /// </summary>
        internal static void KillProcess(string processName)
        {
            foreach (Process p in Process.GetProcessesByName(processName))
            {
                if (p.HasExited == false)
                {
                    p.Kill();
                }
            }
        }
        /// <summary>
        /// Compares numerically, so "1.10.0" counts as higher than "1.9.5"; an empty or null value
        /// on either side gives false, and a string that System.Version cannot parse, such as a
        /// single number "2", throws.
        /// </summary>
        internal static bool IsHigherVersion(string packageVersion, string installedVersion)
        {
            bool isNewVersion = false;
            if (!string.IsNullOrEmpty(packageVersion) && !string.IsNullOrEmpty(installedVersion))
            {
                var package_Version = new Version(packageVersion);
                var installed_Version = new Version(installedVersion);
                if (package_Version > installed_Version)
                {
                    isNewVersion = true;
                }
            }
            return isNewVersion;
        }

    }
}
