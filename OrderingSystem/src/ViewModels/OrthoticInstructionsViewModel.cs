/*
 * Drives the order-information step of the orthotic wizard. It builds two checkbox lists: flags
 * from the OrderInfos enum and three fixed order-note items. It turns their state, plus free-text
 * manufacturing instructions, into entries on the shared order summary. Initialize must run before
 * the lists are used; it restores state from an existing summary ORDER by testing bit values and
 * by finding and stripping each note item's English text out of ORDERNOTES, leaving the rest as
 * the instructions. Any IsChecked change on a list item, OrderNoteRefNo change on a note item, or
 * ManufacturingInstructions change reruns CreateSummary, which writes notes text in English
 * whatever the display language.
 */
using Model;
using DataAccess;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Facade;
using System.Windows.Controls;

namespace OrderingSystem.ViewModels
{
    public class OrthoticInstructionsViewModel : WizardViewModelBase
    {
        private string _manufacturingInstructions;

        private List<OrderAddtionalInfo> _orderAdditionalInfos;

        private List<OrderAddtionalInfo> _orderAdditionalNoteItems;

        /// <summary>
        /// Account-number prefix ending in "-", used as the default reference number of the third
        /// note item.
        /// </summary>
        public string strOrderPrefixNoteRefNo
        {
            get { return _strOrderPrefixNoteRefNo; }
            set
            {
                if (string.Equals(_strOrderPrefixNoteRefNo, value, StringComparison.Ordinal)) return;

                _strOrderPrefixNoteRefNo = value;
                OnPropertyChanged("strOrderPrefixNoteRefNo");
            }
        }

        /// <summary>
        /// Holds the whole formatted third-item block (title, Ref# line and separator line), not
        /// the bare reference number.
        /// </summary>
        public string strPreviousNoteRefNo
        {
            get { return _strPreviousNoteRefNo; }
            set
            {
                if (string.Equals(_strPreviousNoteRefNo, value, StringComparison.Ordinal)) return;

                _strPreviousNoteRefNo = value;
                OnPropertyChanged("strPreviousNoteRefNo");
            }
        }

        /// <summary>
        /// Static, so these localized texts are read once when the class is initialized. The two
        /// Convert methods compare item names and descriptions against them.
        /// </summary>
        private static string strOrderNotesOptional1 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptional1;
        private static string strOrderNotesOptional2 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptional2;
        private static string strOrderNotesOptional3 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptional3;
        private static string strOrderNotesOptionalDesc1 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptionalDesc1;
        private static string strOrderNotesOptionalDesc2 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptionalDesc2;
        private static string strOrderNotesOptionalDesc3 = TeltaTec.Resources.Strings.TCS_OrthoticInstructionsView_OrderNotesOptionalDesc3;

        private string _strOrderPrefixNoteRefNo, _strPreviousNoteRefNo;

        //note item format has an order note content
        private static string strFormatOrderNotesItem = "{0}\r\n_____________________________\r\n";
        //note item format has Ref# content
        private static string strFormatOrderNotesItemWithRefNo = "{0}\r\nRef#:{1}\r\n_____________________________\r\n";

        /// <summary>
        /// Subscribes to its own PropertyChanged so that any ManufacturingInstructions change
        /// rebuilds the summary.
        /// </summary>
        public OrthoticInstructionsViewModel(int wizardId, OrderSummaryViewModel summaryViewModel)
        {
            CurrentOrderSummaryViewModel = summaryViewModel;

            WizardId = wizardId;
            PropertyChanged += OrthoticInstructionsViewModel_PropertyChanged;
        }

        public override void Initialize(WizardContext context)
        {
            string userId = Globals.GlobalViarable.UserId;
            UserDAC userDAC = new UserDAC();
            // When SelectOneById finds the user, the prefix becomes the account number plus "-".
            // Otherwise strOrderPrefixNoteRefNo keeps its previous value.
            userDAC.UserId = userId;

            //populate previous account prefix to refNo textbox
            if (userDAC.SelectOneById())
                strOrderPrefixNoteRefNo = userDAC.AccountNumber + "-";

            //get old orderNotesItem
            OrderSummaryDetail orderAdditionInfoSummary = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.OrderAdditionalInfo || s.Index == SummaryIndex.OrthoticInstructions);

            // CreateSummary passes one ORDER object to both summary entries, so either index is
            // read here for notes and flag values.
            if (orderAdditionInfoSummary != null)
            {
                ORDER newOrder = orderAdditionInfoSummary.OrderObject as ORDER;
                // The appended line break changes the stored ORDER in place. It also ends up in
                // the leftover text that GetOrderNotesItems assigns to _manufacturingInstructions.
                if (newOrder != null && newOrder.ORDERNOTES != null)
                    newOrder.ORDERNOTES += "\r\n";

                // A null value for either argument leaves the matching items unchecked.
                OrderAdditionalInfos = GetOrderAdditionalInfoList(newOrder.ADDITIONALORDERINFO, newOrder.SERVICEPRIORITY);
                // Runs after the prefix lookup because the third item defaults its reference
                // number to strOrderPrefixNoteRefNo.
                OrderAdditionalNoteItems = GetOrderNotesItems(newOrder.ORDERNOTES);
            }
            else
            {
                // With no earlier summary, every item starts unchecked and the note items get no
                // text to match.
                OrderAdditionalInfos = GetOrderAdditionalInfoList();
                OrderAdditionalNoteItems = GetOrderNotesItems(null);
                _manufacturingInstructions = null;
            }
        }

        /// <summary>
        /// Adds up the formatted length of each checked note item, and returns 0 when none is
        /// checked. The third item uses the Ref# layout. strFormatOrderNotesItem has only a {0}
        /// placeholder, so the description argument adds nothing to the length.
        /// </summary>
        public int GetFixedOrderNotesItemsLength()
        {
            int result = 0;

            foreach (OrderAddtionalInfo item in OrderAdditionalNoteItems)
                if (item.IsChecked)
                    if (item.Name == strOrderNotesOptional3) //contains orderNoteRefNo
                        result += string.Format(strFormatOrderNotesItemWithRefNo, item.Name, item.OrderNoteRefNo).Length;
                    else
                        result += string.Format(strFormatOrderNotesItem, item.Name, item.Description).Length;

            return result;
        }

        //fetch from ordernotes as orderNoteRefNo
        private string GetRefNo(string additionalOrderNotes)
        {
            // Looks for the English third-item title, a line break and "Ref#:", then returns the
            // text up to the next "\r\n". For example, "...\r\nRef#:X-1\r\n___" yields "X-1". It
            // returns "" when the marker or the closing line break is missing, and treats null
            // input as empty.
            string strRefNoTitle = ConvertNameToEnglishValue(strOrderNotesOptional3) + "\r\nRef#:";
            string refNo = "";
            int startIndex = 0;
            int endIndex = 0;

            if (additionalOrderNotes == null)
                additionalOrderNotes = "";

            startIndex = additionalOrderNotes.IndexOf(strRefNoTitle);

            if (startIndex >= 0)
            {
                startIndex += strRefNoTitle.Length;
                endIndex = additionalOrderNotes.IndexOf("\r\n", startIndex);

                if (endIndex >= 0)
                    refNo = additionalOrderNotes.Substring(startIndex, endIndex - startIndex);
            }

            return refNo;
        }

        /// <summary>
        /// Builds the three fixed note items in order. Each one found in the given text is checked
        /// and its block removed, so the remainder becomes _manufacturingInstructions. Items 1 and
        /// 2 match on their English name alone because their format ignores the description; item 3
        /// matches on its English name plus its reference number.
        /// </summary>
        public List<OrderAddtionalInfo> GetOrderNotesItems(string additionalOrderNotes = null)
        {
            string strContent = "";
            string strRefNo = "";

            List<OrderAddtionalInfo> items = new List<OrderAddtionalInfo>();
            OrderAddtionalInfo item = new OrderAddtionalInfo { Name = strOrderNotesOptional1, Value = 1, Description = strOrderNotesOptionalDesc1, IsEditing = true };
            item.IsNotesItem = true;
            item.IsVisibility = "Collapsed";

            strContent = string.Format(strFormatOrderNotesItem, ConvertNameToEnglishValue(item.Name), ConvertDescriptionToEnglishValue(item.Description));
            if (!string.IsNullOrEmpty(additionalOrderNotes) && additionalOrderNotes.Contains(strContent))
            {
                item.IsChecked = true;
                additionalOrderNotes = additionalOrderNotes.Replace(strContent, "");
            }

            // The handler is attached only after IsChecked is restored, so restoring does not
            // rebuild the summary.
            item.PropertyChanged += info_PropertyChanged;

            OrderAddtionalInfo item2 = new OrderAddtionalInfo { Name = strOrderNotesOptional2, Value = 2, Description = strOrderNotesOptionalDesc2, IsEditing = true };
            item2.IsNotesItem = true;
            item2.IsVisibility = "Collapsed";

            strContent = string.Format(strFormatOrderNotesItem, ConvertNameToEnglishValue(item2.Name), ConvertDescriptionToEnglishValue(item2.Description));
            if (!string.IsNullOrEmpty(additionalOrderNotes) && additionalOrderNotes.Contains(strContent))
            {
                item2.IsChecked = true;
                additionalOrderNotes = additionalOrderNotes.Replace(strContent, "");
            }

            item2.PropertyChanged += info_PropertyChanged;

            OrderAddtionalInfo item3 = new OrderAddtionalInfo { Name = strOrderNotesOptional3, Value = 3, Description = strOrderNotesOptionalDesc3, IsEditing = true };
            item3.IsNotesItem = true;
            item3.IsVisibility = "Collapsed";
            // The default is the account prefix, replaced below by a reference number read back
            // from the notes when one is present.
            item3.OrderNoteRefNo = strOrderPrefixNoteRefNo;

            // Searches only the text left after the blocks of items 1 and 2 were removed.
            strRefNo = GetRefNo(additionalOrderNotes);
            if (strRefNo != "")
                item3.OrderNoteRefNo = strRefNo;

            strContent = string.Format(strFormatOrderNotesItemWithRefNo, ConvertNameToEnglishValue(item3.Name), item3.OrderNoteRefNo);
            // Recorded even when no matching block is found in the notes.
            strPreviousNoteRefNo = strContent; //save previous RefNo
            if (!string.IsNullOrEmpty(additionalOrderNotes) && additionalOrderNotes.Contains(strContent))
            {
                // A restored third item shows its reference field at once.
                item3.IsVisibility = "Visible";
                item3.IsChecked = true;
                additionalOrderNotes = additionalOrderNotes.Replace(strContent, "");
            }

            item3.PropertyChanged += info_PropertyChanged;

            items.Add(item);
            items.Add(item2);
            items.Add(item3);

            // Written to the field, not the property, so no PropertyChanged and no summary rebuild
            // happen here. A null input leaves the instructions null.
            _manufacturingInstructions = additionalOrderNotes;

            return items;
        }

        private void OrthoticInstructionsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ManufacturingInstructions")
                CreateSummary();
        }


        //For every save, change to English
        private string ConvertNameToEnglishValue(string name)
        {
            // Returns the en-US resource text for one of the three localized note names, or "" for
            // any other name, which then formats as an empty title.
            string strTemp = "";

            if (name == strOrderNotesOptional1)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional1", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            else if (name == strOrderNotesOptional2)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional2", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            else if (name == strOrderNotesOptional3)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptional3", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

            return strTemp;
        }

        private string ConvertDescriptionToEnglishValue(string description)
        {
            // Same mapping as ConvertNameToEnglishValue, applied to the three note descriptions.
            string strTemp = "";

            if (description == strOrderNotesOptionalDesc1)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc1", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            else if (description == strOrderNotesOptionalDesc2)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc2", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            else if (description == strOrderNotesOptionalDesc3)
                strTemp = TeltaTec.Resources.Strings.ResourceManager.GetString("TCS_OrthoticInstructionsView_OrderNotesOptionalDesc3", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

            return strTemp;
        }

        /// <summary>
        /// Concatenates the English blocks of the checked note items in list order (item 1, then 2,
        /// then 3). The result is empty when none is checked.
        /// </summary>
        public string GetOrderNotesSummary()
        {
            string resultContent = "";

            foreach (OrderAddtionalInfo additionalNoteItem in OrderAdditionalNoteItems)
                if (additionalNoteItem.IsChecked)
                {
                    string strContent = "";

                    if (additionalNoteItem.Name == strOrderNotesOptional3)
                        strContent = string.Format(strFormatOrderNotesItemWithRefNo, ConvertNameToEnglishValue(additionalNoteItem.Name), additionalNoteItem.OrderNoteRefNo);
                    else
                        strContent = string.Format(strFormatOrderNotesItem, ConvertNameToEnglishValue(additionalNoteItem.Name), ConvertDescriptionToEnglishValue(additionalNoteItem.Description));

                    resultContent += strContent;
                }

            return resultContent;
        }

        /// <summary>
        /// Rebuilds both summary entries from one new ORDER. Note blocks plus the trimmed
        /// instructions go to the OrthoticInstructions entry, and checked flags go to the
        /// OrderAdditionalInfo entry. Each entry is removed instead when it would be empty.
        /// </summary>
        private void CreateSummary()
        {
            ORDER summaryObj = new ORDER();
            summaryObj.ORDERNOTES = GetOrderNotesSummary();

            // Setting the property raises PropertyChanged, which re-enters CreateSummary through
            // the constructor's handler before this call continues. "\n" trims to empty, so the
            // stored notes then hold only the item blocks.
            if (!string.IsNullOrEmpty(summaryObj.ORDERNOTES) && string.IsNullOrEmpty(ManufacturingInstructions))
                ManufacturingInstructions = "\n";   //ManufacturingInstructions has to be initialized

            //check other info boxes
            if (!string.IsNullOrEmpty(ManufacturingInstructions))
            {
                string additionalInfoSummaryText = string.Empty;

                if (!string.IsNullOrEmpty(ManufacturingInstructions))
                {
                    // The summary label is the same whether the text comes from note items, typed
                    // instructions, or both.
                    additionalInfoSummaryText = "Order notes";
                    summaryObj.ORDERNOTES += ManufacturingInstructions.Trim();
                }

                CreateSummaryDetail(SummaryIndex.OrthoticInstructions,
                                    new OrderSummaryDesc(additionalInfoSummaryText, "", ""),
                                    orderobject: summaryObj);
            }
            else
                RemoveSummaryDetail(SummaryIndex.OrthoticInstructions);


            //check order info check box
            string orderInfoSummaryText = string.Empty;

            // Example: checked items with values 1, 2 and 4 give serviceValue 1 and nextValue 6.
            int nextValue = 0;
            int serviceValue = 0; //value=1
            foreach (OrderAddtionalInfo orderInfo in OrderAdditionalInfos)
                if (orderInfo.IsChecked)
                {
                    if (orderInfoSummaryText != string.Empty)
                        orderInfoSummaryText += "\n";

                    orderInfoSummaryText += orderInfo.Name;

                    //value = 1 to ServicePriority
                    //value > 1 to ORDER.AdditionOrderInfo
                    if (orderInfo.Value == 1)
                        serviceValue = orderInfo.Value;
                    else
                        nextValue += orderInfo.Value;
                }

            //if no order info checked, remove SummaryDetail
            if (orderInfoSummaryText == string.Empty)
            {
                // Returning here skips setting SERVICEPRIORITY and ADDITIONALORDERINFO on the
                // ORDER already passed for the instructions entry.
                RemoveSummaryDetail(SummaryIndex.OrderAdditionalInfo);
                return;
            }


            // Set on the same ORDER object that was already passed for the instructions entry
            // above.
            summaryObj.SERVICEPRIORITY = serviceValue;
            summaryObj.ADDITIONALORDERINFO = nextValue;

            CreateSummaryDetail(SummaryIndex.OrderAdditionalInfo,
                                new OrderSummaryDesc("Information", orderInfoSummaryText, ""),
                                orderobject: summaryObj);
        }

        /// <summary>
        /// Creates one item per OrderInfos value, taking name and description from the enum
        /// language converter and IsEditing from this view model. Value 1 is checked from
        /// servicePriority; higher values are checked by a bitwise test against
        /// additionalOrderInfo. For example, 6 checks values 2 and 4 because 2 &amp; 6 and 4 &amp;
        /// 6 are nonzero. SetCheckValue restores the checks without raising events.
        /// </summary>
        private List<OrderAddtionalInfo> GetOrderAdditionalInfoList(int? additionalOrderInfo = null, int? servicePriority = null)
        {
            OrderInfos[] orderInfos = (OrderInfos[])Enum.GetValues(typeof(OrderInfos));
            List<OrderAddtionalInfo> items = new List<OrderAddtionalInfo>();

            foreach (OrderInfos orderInfo in orderInfos)
            {
                var item = new OrderAddtionalInfo(Converters.EnumDisplayLangConverter.GetDescription<OrderInfos>(orderInfo), (int)orderInfo, Converters.EnumDisplayLangConverter.GetDescription<OrderInfoDescriptions>((OrderInfoDescriptions)orderInfo), IsEditing);
                item.PropertyChanged += info_PropertyChanged;

                if (additionalOrderInfo != null && item.Value > 1)
                    item.SetCheckValue(((item.Value & (int)additionalOrderInfo) > 0));

                if (servicePriority != null && item.Value == 1)
                    item.SetCheckValue(((item.Value & (int)servicePriority) > 0));

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// For an IsChecked change it rebuilds the summary first, then enforces exclusions. Note
        /// items 1 and 2 exclude each other and FoamBox, and checking FoamBox clears both. Each
        /// item cleared while checked raises its own IsChecked change, which re-enters this handler
        /// and rebuilds the summary again.
        /// </summary>
        private void info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                CreateSummary();

                if (sender is OrderAddtionalInfo)
                {
                    OrderAddtionalInfo info = (OrderAddtionalInfo)sender;

                    //Only one of orderNotesOptional1 and orderNotesOptional2 can be selected at a time.
                    if (info.IsNotesItem)
                    {
                        string strContent = "";

                        if (info.Name == strOrderNotesOptional3)
                            strContent += string.Format(strFormatOrderNotesItemWithRefNo, info.Name, info.OrderNoteRefNo);
                        else
                            strContent += string.Format(strFormatOrderNotesItem, info.Name, info.Description);

                        if (info.IsChecked)
                        {
                            if (info.Name == strOrderNotesOptional1)
                            {
                                OrderAdditionalNoteItems.Find(i => i.Name == strOrderNotesOptional2).IsChecked = false;
                                OrderAdditionalInfos.Find(i => i.Name == Converters.EnumDisplayLangConverter.GetDescription<OrderInfos>(OrderInfos.FoamBox)).IsChecked = false;

                                OnPropertyChanged("OrderAdditionalNoteItems");
                            }

                            if (info.Name == strOrderNotesOptional2)
                            {
                                OrderAdditionalNoteItems.Find(i => i.Name == strOrderNotesOptional1).IsChecked = false;
                                OrderAdditionalInfos.Find(i => i.Name == Converters.EnumDisplayLangConverter.GetDescription<OrderInfos>(OrderInfos.FoamBox)).IsChecked = false;

                                OnPropertyChanged("OrderAdditionalNoteItems");
                            }

                            // Item 3 only toggles its visibility string, following its check
                            // state.
                            if (info.Name == strOrderNotesOptional3)
                                info.IsVisibility = "Visible";
                        }
                        else
                        {
                            if (info.Name == strOrderNotesOptional3)
                                info.IsVisibility = "Collapsed";
                        }
                    }
                    else //only Order Infomation - FoamBox effects Notes Items so that need to be re-calculated
                    {
                        if (info.Name == Converters.EnumDisplayLangConverter.GetDescription<OrderInfos>(OrderInfos.FoamBox))
                            if (info.IsChecked)  //if set foamBox, then order notes item should be all false
                            {
                                OrderAdditionalNoteItems.Find(i => i.Name == strOrderNotesOptional1).IsChecked = false;
                                OrderAdditionalNoteItems.Find(i => i.Name == strOrderNotesOptional2).IsChecked = false;
                            }
                    }
                }
            }
            else if (e.PropertyName == "OrderNoteRefNo")
            {
                if (sender is OrderAddtionalInfo)
                {
                    OrderAddtionalInfo info = (OrderAddtionalInfo)sender;

                    // Only a checked note item updates strPreviousNoteRefNo. The summary is
                    // rebuilt for any note item so that the new number reaches ORDERNOTES.
                    if (info.IsNotesItem) //only need to process orderNotesItem
                    {
                        string strContent = "";

                        strContent += string.Format(strFormatOrderNotesItemWithRefNo, info.Name, info.OrderNoteRefNo);

                        if (info.IsChecked)
                            strPreviousNoteRefNo = strContent;

                        CreateSummary();
                    }
                }
            }
        }

        public override string DisplayName
        {
            get { return TeltaTec.Resources.Strings.TCS_OrthoticInstructionsViewModel_titleOrderInformatin; }
        }

        public override bool CanbeOrdered
        {
            get { return true; }
        }

        public override int ProductKind
        {
            get { return 1; }
        }

        /// <summary>
        /// Free-text instructions. The setter's notification triggers CreateSummary through the
        /// constructor's subscription.
        /// </summary>
        public string ManufacturingInstructions
        {
            get { return _manufacturingInstructions; }
            set
            {
                if (string.Equals(_manufacturingInstructions, value, StringComparison.Ordinal)) return;

                _manufacturingInstructions = value;
                OnPropertyChanged("ManufacturingInstructions");
            }
        }

        /// <summary>
        /// Replacing a list does not rebuild the summary or attach handlers; the builder methods
        /// attach info_PropertyChanged to each item.
        /// </summary>
        public List<OrderAddtionalInfo> OrderAdditionalInfos
        {
            get { return _orderAdditionalInfos; }
            set
            {
                if (_orderAdditionalInfos == value) return;

                _orderAdditionalInfos = value;
                OnPropertyChanged("OrderAdditionalInfos");
            }
        }

        public List<OrderAddtionalInfo> OrderAdditionalNoteItems
        {
            get { return _orderAdditionalNoteItems; }
            set
            {
                if (_orderAdditionalNoteItems == value) return;

                _orderAdditionalNoteItems = value;
                OnPropertyChanged("OrderAdditionalNoteItems");
            }
        }
    }
}
