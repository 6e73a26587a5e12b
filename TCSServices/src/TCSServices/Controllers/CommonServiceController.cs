/*
 * Client-side wrapper around the common service. It gates calls on a reachability check, measures
 * clock drift against the server, looks up the per-account endpoint and registers the local UTC
 * offset. Each call opens a fresh proxy on the configured common endpoint. GetEndpointInfo is the
 * instance method that TCSServiceControllerBase.GetUri relies on. Most failures are logged and
 * mapped to null, false or an SvcExecutionErrorType, but GetServerTimeDifference and GetServerTime
 * let service exceptions escape.
 */
using System;
using welvario.logger;
using TCSServices.Contracts;
using TCSServices.DataContracts;
using TCSServices.Infrastructure;
using ElveVan;

namespace TCSServices.Controllers
{
    public class CommonServiceController
    {
        private const string ENDPOINT_NAME = WellKnownEndpointNames.COMMON_SERVICE_ENDPOINT;

        /// <summary>
        /// Returns the absolute gap between server and local UTC, or null when offline. Because
        /// Duration drops the sign, a server at 12:03 against a local 12:00, or the reverse, both
        /// give three minutes.
        /// </summary>
        public static TimeSpan? GetServerTimeDifference()
        {
            // Each read of IsInternetConnected makes a live web request, so this check costs at
            // least one round trip.
            if (!NetworkingHelper.IsInternetConnected)
                return null;

            TimeSpan timeDiff;
            using (var client = new CommonServiceClient(ENDPOINT_NAME))
            {
                var dt = client.GetServerUtcNow();
                client.Close();

                timeDiff = dt.Subtract(DateTime.UtcNow);
            }

            return timeDiff.Duration();
        }

        public static DateTime? GetServerTime()
        {
            if (!NetworkingHelper.IsInternetConnected)
                return null;

            DateTime time;
            using (var client = new CommonServiceClient(ENDPOINT_NAME))
            {
                time = client.GetServerUtcNow();
                client.Close();
            }

            return time;
        }

        //For Checking Auto updates 
        public static SvcExecutionErrorType CheckServiceAvailable()
        {
            try
            {
                // IsWebServiceIssue is set by the probe just run when a public site still
                // answered; in that case the result is NoServiceConnection, otherwise
                // NoInternetConnection.
                if (!NetworkingHelper.IsInternetConnected)
                {
                    if (NetworkingHelper.IsWebServiceIssue && !NetworkingHelper.IsInternetConnected)
                        return SvcExecutionErrorType.NoServiceConnection;
                    return SvcExecutionErrorType.NoInternetConnection;
                }
                    

                var timeDiff = GetServerTimeDifference();
                if (timeDiff != null)
                {
                    // Drift above five minutes fails with TimeDiff: 5.5 fails and exactly 5
                    // passes. A null difference, from going offline between the two probes, counts
                    // as success.
                    if (timeDiff.Value.TotalMinutes > 5) // Mins more than 5 min 
                        return SvcExecutionErrorType.TimeDiff;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the time call, is logged and reported as
                // Undefined.
                LoggerAsync.Current.LogError(ex);
                return SvcExecutionErrorType.Undefined;
            }

            return SvcExecutionErrorType.Succeeded;
        }

        /// <summary>
        /// Returns null when the availability check fails or any error occurs. GetUri then passes
        /// that null on, and EndpointInfoProcessor falls back to the configured endpoints.
        /// </summary>
        public EndpointInfoResponse GetEndpointInfo(string accountNumber)
        {
            try
            {
                var checkResult = CheckServiceAvailable();
                if (checkResult != SvcExecutionErrorType.Succeeded)
                    return null;

                using (var client = new CommonServiceClient(ENDPOINT_NAME))
                {
                    var resp = client.GetEndpointInfo(accountNumber);
                    // AccountNotFound is turned into an exception carrying the server's message,
                    // so the catch below logs it and the method returns null.
                    if (resp.MethodResult.ErrorCode == (int)ResponseCodeEnum.AccountNotFound)
                    {
                        throw new Exception(resp.MethodResult.ErrorMessage);
                    }

                    return client.GetEndpointInfo(accountNumber);
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            return null;
        }

        public static bool RegisterRPC(string accountNumber)
        {
            // Returns false without contacting the service when the probe fails.
            if (!NetworkingHelper.IsInternetConnected)
                return false;

            try
            {
                using (var client = new CommonServiceClient(ENDPOINT_NAME))
                {
                    // Local offset in whole minutes, truncated toward zero; for example UTC+5:30
                    // gives 330 and UTC-3 gives -180.
                    var utcOffset = (int)DateTime.Now.Subtract(DateTime.UtcNow).TotalMinutes;
                    return client.RegisterRPC(utcOffset, accountNumber);
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }
    }
}
