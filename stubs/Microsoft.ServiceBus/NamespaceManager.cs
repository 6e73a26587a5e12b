// Stand-in for Microsoft.ServiceBus (WindowsAzure.ServiceBus): the management client of an Azure
// Service Bus namespace, with the calls the updater makes. No Service Bus is reachable here, so the
// subscriptions of a namespace are kept in this process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.ServiceBus
{
    public class NamespaceManager
    {
        private static readonly HashSet<string> subscriptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly string endpoint;

        private NamespaceManager(string endpoint)
        {
            this.endpoint = endpoint;
        }

        public static NamespaceManager CreateFromConnectionString(string connectionString)
        {
            var endpoint = (connectionString ?? string.Empty).Split(';').Select(p => p.Trim())
                .FirstOrDefault(p => p.StartsWith("Endpoint=", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(endpoint?.Substring(9)))
                throw new ArgumentException("The connection string names no Endpoint.", nameof(connectionString));
            return new NamespaceManager(endpoint.Substring(9).TrimEnd('/'));
        }

        public bool SubscriptionExists(string topicPath, string name)
        {
            lock (subscriptions)
                return subscriptions.Contains(Key(topicPath, name));
        }

        public void CreateSubscription(string topicPath, string name)
        {
            lock (subscriptions)
                if (!subscriptions.Add(Key(topicPath, name)))
                    throw new InvalidOperationException("Subscription " + name + " of topic " + topicPath + " exists already.");
        }

        private string Key(string topicPath, string name) => endpoint + "/" + topicPath + "/subscriptions/" + name;
    }
}
