namespace Facade
{
    public static class MessageTokens
    {
        //Usb Devices
        public const int MSG_USB_DEVICE_DEVNODES_CHANGED = 10;


        //Scanning Status
        public const int MSG_SCANNER_STATUS_CHANGED = 1;
        public const int MSG_SCANNER_STATUS_CHECKED = 2;

        //Remote Resource Network Info
        public const int MSG_NETWORK_STATUS_CHANGED = 3;

        //Stock Info
        public const int MSG_STOCK_STATUS_UPDATED = 4;

        //Product Updating
        public const int MSG_PRODUCT_STATUS_UPDATE_STARTED = 5;
        public const int MSG_PRODUCT_STATUS_UPDATE_FINISHED = 6;

        //Ordering System Sync
        public const int MSG_ORDERING_SYSTEM_READY = 7;

        /// <summary>
        /// Codes 1 to 10 are used; a new message needs a value not yet taken.
        /// </summary>
        public const int MSG_ACCOUNT_STATUS_CHANGED = 8;

        public const int MSG_REVIEW_UPDATED = 9;
    }
}
