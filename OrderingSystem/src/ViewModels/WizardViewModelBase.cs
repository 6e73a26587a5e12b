/*
 * Base for each wizard step. It holds the step's id, product kind and status flags, plus the
 * incoming and outgoing context objects, all with change notices. A step records results in a
 * shared OrderSummaryViewModel through the CreateSummaryDetail overloads. These all end in one
 * method that updates the entry matched by index, parent id and child id, or else adds a new one
 * tagged with the step's id and incoming context. Initialize swaps in that context, and the
 * navigation hooks and Validate are virtual defaults.
 */
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace OrderingSystem.ViewModels
{
  public class WizardViewModelBase : ViewModelBase
  {
    private int _id;
    private bool _isSkipped;        // user skiped
    private bool _isDisabled;
    private bool _isPassed;
    private int _productKind;
    private bool _isOnProgress;
    private bool _isCurrent;
    private bool _isValid;          // Next button enable/disable depending .this
    private bool _canbeOrdered;     // identify a current wizard is completed or not
    private OrderSummaryViewModel _currentOrderSummaryViewModel;
    /// <summary>
    /// Starts true, so a step is editable unless it is switched to read-only.
    /// </summary>
    private bool _isEditing = true;
    /// <summary>
    /// Both contexts start as empty objects rather than null, so summary entries created before
    /// Initialize still carry a context.
    /// </summary>
    private WizardContext _wizardContextInObject = new WizardContext();
    private WizardContext _wizardContextOutObject = new WizardContext();
    private RelayCommand _viewSelectCommand;
    private WizardViewModelBase _selectecWizardView;

    /// <summary>
    /// Wizard Index
    /// </summary>
    public virtual int WizardId
    {
      get
      {
        return _id;
      }
      set
      {
        if (_id == value)
        {
          return;
        }

        _id = value;
        OnPropertyChanged("WizardId");
      }
    }

    /// <summary>
    /// Product Product 'Type'. referenced at order detail(generation of xml)
    /// </summary>
    public virtual int ProductKind
    {
      get
      {
        return _productKind;
      }
      set
      {
        if (_productKind == value)
        {
          return;
        }

        _productKind = value;
        OnPropertyChanged("ProductKind");
      }
    }

    /// <summary>
    /// This wizard is skipped.
    /// </summary>
    public bool IsSkipped
    {
      get
      {
        return _isSkipped;
      }
      set
      {
        if (_isSkipped == value)
        {
          return;
        }

        _isSkipped = value;
        OnPropertyChanged("IsSkipped");
      }
    }

    /// <summary>
    /// Requested use can edit or see in readonly mode
    /// </summary>
    public virtual bool IsEditing
    {
      get
      {
        return _isEditing;
      }
      set
      {
        if (_isEditing == value)
        {
          return;
        }

        _isEditing = value;
        OnPropertyChanged("IsEditing");
      }
    }

    /// <summary>
    /// Wizard status
    /// </summary>
    public bool IsDisabled
    {
      get
      {
        return _isDisabled;
      }
      set
      {
        if (_isDisabled == value)
        {
          return;
        }

        _isDisabled = value;
        OnPropertyChanged("IsDisabled");
      }
    }

    /// <summary>
    /// Name tag must be highlighted
    /// </summary>
    public bool IsPassed
    {
      get
      {
        return _isPassed;
      }
      set
      {
        if (_isPassed == value)
        {
          return;
        }

        _isPassed = value;
        OnPropertyChanged("IsPassed");
      }
    }

    /// <summary>
    /// This wizard is processing - act like a busy
    /// </summary>
    public bool IsOnProgress
    {
      get
      {
        return _isOnProgress;
      }
      set
      {
        if (_isOnProgress == value)
        {
          return;
        }

        _isOnProgress = value;

        if (_isOnProgress)          // if it is processing, dont notify as a passed wizard
        {
          IsPassed = false;
        }

        OnPropertyChanged("IsOnProgress");
      }
    }

    /// <summary>
    /// This wizard is proceeded currently
    /// </summary>
    public bool IsCurrent
    {
      get
      {
        return _isCurrent;
      }
      set
      {
        if (_isCurrent == value)
        {
          return;
        }

        _isCurrent = value;
        OnPropertyChanged("IsCurrent");
      }
    }

    /// <summary>
    /// Order summary title
    /// </summary>
    public virtual string OrderSummaryTitle
    {
      get
      {
        // A null name, or a name of zero or one character, falls back to the generic order summary
        // title.
        if (GlobalViarable.PatientFullName != null &&
            GlobalViarable.PatientFullName.Length > 1)
        {
          if (GlobalViarable.PatientFullName.Length < 11)
          {
            // It displays full name of a patient if the name law is less than 11.
            return TeltaTec.Resources.Strings.TCS_WizardViewModelBase_titleBase + GlobalViarable.PatientFullName;
          }
          else
          {
            // A long name is shortened to its first letter plus everything from the last space
            // onward. For example, "Xxxxx Yyyyyy" (12 characters) becomes "X Yyyyyy". A long name
            // with no space is shown whole.
            int lastSpace = GlobalViarable.PatientFullName.LastIndexOf(" ", System.StringComparison.OrdinalIgnoreCase);
            if (lastSpace < 0)
            {
              return TeltaTec.Resources.Strings.TCS_WizardViewModelBase_titleBase + GlobalViarable.PatientFullName;
            }

            // First letter with last name if there is space and name law is greater than 10.
            return TeltaTec.Resources.Strings.TCS_WizardViewModelBase_titleBase + GlobalViarable.PatientFullName.Substring(0, 1) +
                                                       GlobalViarable.PatientFullName.Substring(lastSpace);

          }

        }
        else
        {
          return TeltaTec.Resources.Strings.TCS_WizardViewModelBase_titleOrderSummary;
        }


      }
    }

    /// <summary>
    /// only Attributes  includ error data , this wizards doesn't proceed to next step
    /// </summary>
    public virtual bool IsValid
    {
      get
      {
        return _isValid;
      }
      set
      {
        if (_isValid == value)
        {
          return;
        }

        _isValid = value;
        OnPropertyChanged("IsValid");
      }
    }

    /// <summary>
    /// Complete bottom - indicated in UI
    /// </summary>
    public virtual bool CanbeOrdered
    {
      get
      {
        return _canbeOrdered;
      }
      set
      {
        if (_canbeOrdered == value)
        {
          return;
        }

        _canbeOrdered = value;
        OnPropertyChanged("CanbeOrdered");
      }
    }

    /// <summary>
    /// Lock action when it goes next
    /// </summary>
    public virtual bool BeforeGoNext()
    {
        // Moving on is allowed only while IsValid is true.
        return IsValid;
    }

    /// <summary>
    /// Convert attribute is going back yo previous attribute
    /// </summary>
    public virtual bool BeforeGoBack()
    {
      // Going back is always allowed unless a step overrides this.
      return true;
    }

    /// <summary>
    /// Need complete validation data before taking complete - called from Baseviewmodel complete function
    /// </summary>
    public virtual bool BeforeComplete()
    {
        return true;
    }

    /// <summary>
    /// Go back and initialize to ViewModel
    /// </summary>
    public virtual void GoBackInitialize()
    {
    }

    /// <summary>
    /// Order Summary
    /// </summary>
    public OrderSummaryViewModel CurrentOrderSummaryViewModel
    {
      get
      {
        return _currentOrderSummaryViewModel;
      }
      set
      {
        if (_currentOrderSummaryViewModel == value)
        {
          return;
        }

        _currentOrderSummaryViewModel = value;
        OnPropertyChanged("CurrentOrderSummaryViewModel");
      }
    }

    protected void CreateSummaryDetail(SummaryIndex index, string childId, OrderSummaryDesc desc, object leftImage, object rightImage, object orderobject, string sortBy, bool isShowDefaultMark, bool isUIVisible = true)
    {
      // The overloads fill the missing arguments with null (parent id, child id, sort key) and
      // supply this step's WizardId as owner, so every call ends in the last overload.
      CreateSummaryDetail(index, childId, null, desc, leftImage, rightImage, orderobject, sortBy, isShowDefaultMark, isUIVisible);
    }

    /// <summary>
    /// Shortest form: with no child ids and no sort key, a step gets one entry per index.
    /// </summary>
    protected void CreateSummaryDetail(SummaryIndex index, OrderSummaryDesc desc, object leftImage = null, object rightImage = null, object orderobject = null, bool isShowDefaultMark = false, bool isUIVisible = true)
    {
      CreateSummaryDetail(index, null, null, desc, leftImage, rightImage, orderobject, null, isShowDefaultMark, isUIVisible);
    }

    protected void CreateSummaryDetail(SummaryIndex index, string childId, string childParentId, OrderSummaryDesc desc, object leftImage, object rightImage, object orderobject, string sortBy, bool isShowDefaultMark, bool isUIVisible = true)
    {
      CreateSummaryDetail(index, WizardId, childId, childParentId, desc, leftImage, rightImage, orderobject, sortBy, isShowDefaultMark, isUIVisible);
    }

    protected void CreateSummaryDetail(SummaryIndex index, int wizardId, string childId, string childParentId, OrderSummaryDesc desc, object leftImage, object rightImage, object orderobject, string sortBy, bool isShowDefaultMark, bool isUIVisible = true)
    {
      // Without a summary model, nothing is recorded.
      if (_currentOrderSummaryViewModel != null)
      {
        // Index, parent id and child id are compared with ==, so a null id matches only a null id.
        // A second call with the same key updates the entry instead of adding a duplicate.
        OrderSummaryDetail detail = _currentOrderSummaryViewModel.SummaryList.FirstOrDefault(o =>
                                                                                            o.Index == index &&
                                                                                            o.ChildParentId == childParentId &&
                                                                                            o.ChildId == childId);
        // new
        if (detail == null)
        {               
          // A new entry takes every value given, starts with IsRegenerated false and is appended
          // to the end of the shared list.
          detail = new OrderSummaryDetail();
          detail.Index = index;
          detail.ChildId = childId;
          detail.ChildParentId = childParentId;
          detail.SortBy = sortBy;
          detail.Desc = desc;
          detail.RightThumbnail = rightImage;
          detail.LeftThumbnail = leftImage;
          detail.OrderObject = orderobject;
          detail.IsShowDefaultMark = isShowDefaultMark;
          detail.IsUIVisible = isUIVisible;
          detail.IsRegenerated = false;
          detail.OwnerWizardId = wizardId;
          detail.Context = this._wizardContextInObject;
          _currentOrderSummaryViewModel.SummaryList.Add(detail);
        }
        else
        {
          // An update keeps the key fields (Index, ChildId, ChildParentId), overwrites all others
          // including owner and context, and resets IsRegenerated to false.
          detail.Desc = desc;
          detail.SortBy = sortBy;
          detail.OrderObject = orderobject;
          detail.IsUIVisible = isUIVisible;
          detail.IsShowDefaultMark = isShowDefaultMark;
          detail.IsRegenerated = false;
          detail.OwnerWizardId = wizardId;
          detail.RightThumbnail = rightImage;
          detail.LeftThumbnail = leftImage;
          detail.Context = this._wizardContextInObject;
        }
      }
    }

    protected void RemoveSummaryDetail(SummaryIndex index, string childId)
    {
      if (_currentOrderSummaryViewModel != null)
      {
        // Matches on index and child id only, ignoring the parent id, and removes just the first
        // match.
        OrderSummaryDetail detail = _currentOrderSummaryViewModel.SummaryList.FirstOrDefault(o =>
                                                                                    o.Index == index &&
                                                                                    o.ChildId == childId);
        if (detail != null)
        {
          _currentOrderSummaryViewModel.SummaryList.Remove(detail);
        }
      }
    }

    protected void RemoveSummaryDetail(SummaryIndex index)
    {
      if (_currentOrderSummaryViewModel != null)
      {
        // Removes only the first entry with this index; any others with the same index stay.
        OrderSummaryDetail detail = _currentOrderSummaryViewModel.SummaryList.FirstOrDefault(o =>
                                                                            o.Index == index);
        if (detail != null)
        {
          _currentOrderSummaryViewModel.SummaryList.Remove(detail);
        }
      }
    }

    protected void RemoveChildSummarys(SummaryIndex index, string childParentId)
    {
      // Removes every entry with this index under the given parent. ToArray copies the matches
      // first, so the list is not changed while it is being enumerated. Requires a summary model
      // to be set.
      foreach (OrderSummaryDetail item in _currentOrderSummaryViewModel.SummaryList.Where(o =>
                                                                                            o.Index == index &&
                                                                                            o.ChildParentId == childParentId).ToArray())
      {
        _currentOrderSummaryViewModel.SummaryList.Remove(item);
      }
    }

    public virtual void Initialize(WizardContext context)
    {
      // Replaces the incoming context without a change notice; summary entries created from now on
      // carry this object.
      _wizardContextInObject = context;
    }

    protected virtual void Validate()
    {
    }

    /// <summary>
    /// Object passed from another ViewModel.
    /// </summary>
    public WizardContext WizardContextInObject
    {
      get
      {
        return _wizardContextInObject;
      }

      set
      {
        if (_wizardContextInObject == value)
        {
          return;
        }

        _wizardContextInObject = value;
        OnPropertyChanged("WizardContextInObject");
      }
    }



    /// <summary>
    /// Passed from another ViewModel.
    /// </summary>
    public WizardContext WizardContextOutObject
    {
      get
      {
        return _wizardContextOutObject;
      }

      set
      {
        if (_wizardContextOutObject == value)
        {
          return;
        }

        _wizardContextOutObject = value;
        OnPropertyChanged("WizardContextOutObject");
      }
    }

    public ICommand ViewSelectCommand
    {
      get
      {
        // Created once and reused on later reads.
        if(_viewSelectCommand == null)
        {
          _viewSelectCommand = new RelayCommand(() => SelectView());
        }

        return _viewSelectCommand;
      }
    }

    public virtual void SelectView()
    {
        // Selecting a step makes it its own SelectecWizardView, which raises that property's
        // change notice.
        SelectecWizardView = this;
    }

    /// <summary>
    /// Selected wizard view
    /// </summary>
    public WizardViewModelBase SelectecWizardView
    {
      get
      {
        return _selectecWizardView;
      }
      set
      {
        if (_selectecWizardView == value)
        {
          return;
        }

        _selectecWizardView = value;
        OnPropertyChanged("SelectecWizardView");
      }
    }
  }
}
