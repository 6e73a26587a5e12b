/*
 * Keeps the order summary list in step with the add-mod check boxes: checking a box whose data
 * context is an AddModDTO adds one AddMods summary entry for that add-mod, and unchecking removes
 * it. Both handlers act only when the control's DataContext is an OrthoticAddModViewModel. Both
 * clear its SelectedAddMod and find entries by the AddMods index plus a case-insensitive match of
 * ChildId against the add-mod id. Checking shows and expands the Ex1 expander, and unchecking
 * hides and collapses it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Collections.Generic;
using OrderingSystem.Globals;
using OrderingSystem.ViewModels;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;


namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticAddMod.xaml
	/// </summary>
	public partial class OrthoticAddMod : UserControl
    {
        /// <summary>
        /// Created with the control and used only by CheckBox_Checked to load the full add-mod
        /// record when a new summary entry is built.
        /// </summary>
        private readonly IProductDataService _productService = new ProductDataService();

        public OrthoticAddMod()
        {
            InitializeComponent();
            // The expander starts hidden and collapsed until a box is checked.
            Ex1.Visibility = Visibility.Hidden;
            Ex1.IsExpanded = false;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if(DataContext is OrthoticAddModViewModel )
            {
                var _chkSender = (CheckBox)sender;
                var _view = (OrthoticAddModViewModel)DataContext;
                var _schkDtc = _chkSender.DataContext;
                if(_schkDtc is AddModDTO)
                {
                    _view.SelectedAddMod = null;
                    var _addModId = ((AddModDTO)(_schkDtc)).AddMod.ADDMODID.ToString();
                    var _summaryList = _view.CurrentOrderSummaryViewModel.SummaryList;
                    foreach (var _ordersummary in _summaryList)
                    {
                        // Only entries in the AddMods section are compared, so an entry in another
                        // section with the same ChildId is left alone.
                        if (_ordersummary.Index == SummaryIndex.AddMods)
                        {
                            // Upper-casing both sides makes the match ignore case, so a ChildId of
                            // "ab12" matches an id of "AB12".
                            if (_ordersummary.ChildId.ToUpper() == _addModId.ToUpper())
                            {
                                // The break right after Remove stops the enumeration of the
                                // changed list, and only the first matching entry is removed.
                                _summaryList.Remove(_ordersummary);
                                break;
                            }
                        }
                        
                    }
                    Ex1.Visibility = Visibility.Hidden;
                    Ex1.IsExpanded = false;
                }
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrthoticAddModViewModel)
            {
                var _chkSender = (CheckBox)sender;
                var _view = (OrthoticAddModViewModel)DataContext;
                var _schkDtc = _chkSender.DataContext;
                if (_schkDtc is AddModDTO)
                {
                    _view.SelectedAddMod = null;
                    var _addModId = ((AddModDTO)(_schkDtc)).AddMod.ADDMODID.ToString();
                    var _summaryList = _view.CurrentOrderSummaryViewModel.SummaryList;
                    // The scan stops a second entry being added when the add-mod is already in the
                    // summary, for example when it is checked again.
                    var _found = false;
                    foreach (var _ordersummary in _summaryList)
                    {
                        if (_ordersummary.Index == SummaryIndex.AddMods)
                        {
                            if (_ordersummary.ChildId.ToUpper() == _addModId.ToUpper())
                            {
                                _found = true;
                                break;
                            }

                        }

                    }
                    if (!_found)
                    {
                        var _newosd = new OrderSummaryDetail();
                        var _addMod = new AddModDTO();
                        _addMod.Details = new List<ADDMODDETAIL>();
                        _newosd.IsUIVisible = true;
                        _newosd.IsRegenerated = true;
                        _newosd.Index = SummaryIndex.AddMods;
                        _newosd.OwnerWizardId = CommonServices.GetSpecialWizardId(1);
                        _newosd.ChildId = _addModId;
                        _newosd.ChildParentId = _addModId;
                        // ChildId holds the add-mod id as text, which Guid.Parse must accept
                        // before the record is loaded from the service.
                        _addMod.AddMod = this._productService.GetAddMod(Guid.Parse(_newosd.ChildId));
                        // The status is read through .Value, so the loaded record must carry a
                        // status.
                        _addMod.AddModStatus = _addMod.AddMod.ADDSMODSSTATUS.Value;
                        _newosd.Desc = new OrderSummaryDesc(_addMod.AddMod.ADDMODNAME, string.Empty, string.Empty);
                        _newosd.OrderObject = _addMod;
                        _summaryList.Add(_newosd);
                    }
                    // The expander is shown whether the entry was just added or was already
                    // present.
                    Ex1.Visibility = Visibility.Visible;
                    Ex1.IsExpanded = true;
                }
            }
        }
    }
}
