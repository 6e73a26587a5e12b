/*
 * Drives the clinic console screen where the signed-in doctor browses scans they have reviewed and
 * posts review comments on them. Initialize loads the reviewed scans, splits them into four date
 * groups (this week, last week, two weeks ago, older) and can preselect one scan by id. Selecting
 * a scan, either through a group's SelectedEntity or by setting CurrentScan, loads its comments
 * and patient data, raises OnScanSelected and marks it as viewed. Sending a comment saves it
 * through ScanDAC and then starts an upload. An electronic-messaging comment is held back, and
 * OnExamFindingClick raised, while the scan has no examination record. The request-callback and
 * electronic-messaging check boxes are kept mutually exclusive.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using TeltaTec.Resources;
using DataAccess;
using System.Collections.ObjectModel;

namespace OrderingSystem.ViewModels {
  public class ClinicConsoleViewModel : ViewModelBase,IOrderingSystemViewModel {
    private IOrderDataService _dataAccess;//数据库访问类
    private ObservableCollection<ReviewedScanFilter> _Filters;//数据筛选方式

    //filter 不同条件过滤出的scan

    private ObservableCollection<ScanDTO> _reviewedScans;
    /// <summary>
    /// Comments of the selected scan; replaced as a whole on each reload and set to null when no
    /// scan is selected.
    /// </summary>
    private ObservableCollection<ScanReviewCommentDTO> _scanReviewComments;
    private PatientScan _patientScan;
    private ScanDTO _currentScan;

    private bool _IsRequestCallBack = false;
    /// <summary>
    /// Starts true, so electronic messaging is the default comment type and the confirmation prompt
    /// in its setter is not shown at startup.
    /// </summary>
    private bool _IsElectronicMessaging = true;
    private SCANREVIEWCOMMENT _newScanReviewComment = new SCANREVIEWCOMMENT();
    /// <summary>
    /// Follows IsElectronicMessaging after a scan is selected or a comment is sent, and is cleared
    /// when request-callback is checked.
    /// </summary>
    private bool _IsExamFindings = false;

    public event EventHandler OnScanSelected;//评论窗体列表选中时候发送
    public event EventHandler OnExamFindingClick; //申请电子会诊按钮点击时，发布事件
    public event EventHandler OnReviewSelected;//comment事件的一个选择
    /// <summary>
    /// Each read builds a new RelayCommand, so raising a change for SendCommentCommand makes bound
    /// controls pick up a fresh command instance.
    /// </summary>
    public ICommand SendCommentCommand {
      get{
        return new RelayCommand<SCANREVIEWCOMMENT>(OnSendComment);
      }
    }
    /// <summary>
    /// Does nothing when no scan is selected or the text is empty or whitespace. The flag stored
    /// with the comment is 0 for a plain comment, 1 for request-callback and 2 for electronic
    /// messaging, with 2 taking precedence when both are set; e.g. callback checked and messaging
    /// unchecked stores flag 1.
    /// </summary>
    private void OnSendComment(SCANREVIEWCOMMENT comment) {
      if (CurrentScan != null && !string.IsNullOrEmpty((comment.COMMENTS ?? string.Empty).Trim())) {//评论内容不能为空
        int flag = 0;//普通评论
        if (IsRequestCallBack) {//申请回电勾选则设置为1
          flag = 1;
        }
        if(IsElectronicMessaging) {
          flag = 2;//电子会诊
        }

        if (IsElectronicMessaging)//如果确定是申请电子会诊，先检查检查结果，再填写评论
        {
          // Chooses which examination table to check. Both branches end the same way: with no row
          // for the scan, OnExamFindingClick is raised with patient name, creation date, scan id
          // and scan type, and the method returns without saving, leaving the typed text in
          // NewScanReviewComment.
          if (GlobalViarable.IsNewExaminationMaintenance)
          {
            ExaminationExDAC examination = new ExaminationExDAC();
            examination.ScanId = CurrentScan.ScanId.ToString();
            if (examination.SelectOneDS().Tables[0].Rows.Count == 0)
            {
              IsExamFindings = true;
              if (IsExamFindings)
              {
                ExamFindingArgs e = new ExamFindingArgs();
                e.FullName = CurrentScan.PatientFullName;
                e.CreateDate = CurrentScan.CreatedDate;
                e.ScanId = CurrentScan.ScanId;
                e.ScanTypeId = CurrentScan.ScanTypeId;
                OnExamFindingClick(this, e);
              }
              return;
            }
          }
          else
          {
            ExaminationDAC examination = new ExaminationDAC();
            examination.ScanId = CurrentScan.ScanId.ToString();
            if (examination.SelectOneDS().Tables[0].Rows.Count == 0)
            {
              IsExamFindings = true;
              if (IsExamFindings)
              {
                ExamFindingArgs e = new ExamFindingArgs();
                e.FullName = CurrentScan.PatientFullName;
                e.CreateDate = CurrentScan.CreatedDate;
                e.ScanId = CurrentScan.ScanId;
                e.ScanTypeId = CurrentScan.ScanTypeId;
                OnExamFindingClick(this, e);
              }
              return;
            }
          }
        }

        // Saves the comment for the current scan under the signed-in doctor's id.
        ScanDAC scan = new ScanDAC();
        scan.ScanId = CurrentScan.ScanId.ToString();
        scan.DoctorId = GlobalViarable.UserId.ToString();
        scan.ReviewComments = comment.COMMENTS;
        scan.ReviewCommentFlag = flag;
        scan.AddReviewComments();
        // Re-syncs IsExamFindings to the comment type just used.
        if(IsElectronicMessaging)
        {
          IsExamFindings = true;
        }
        else
        {
          IsExamFindings = false;
        }
        
        // Runs after the local save, so the new comment is already stored when the upload starts.
        ITCSUploadService service = new TCSUploadServiceController();
        service.UploadScanReviewComments();
        
        // Clears the input by binding a fresh object, then reloads the list so the new comment
        // appears.
        NewScanReviewComment = new SCANREVIEWCOMMENT();
        GetScanReviewComments();
      }
    }
    
    public ICommand RequestCallBackCommand {
        get{
          return new RelayCommand<bool>(OnRequestCallBack);
        }
    }

    /// <summary>
    /// The parameter is the check box state; only checking acts, while unchecking leaves the other
    /// flags as they are.
    /// </summary>
    private void OnRequestCallBack(bool IsRequestCallBackChecked) {
      if(IsRequestCallBackChecked) {//申请回电为checked状态，电子会诊就必须取消选中该状态
        // Setting false never prompts, because the setter asks for confirmation only when turning
        // messaging on.
        IsElectronicMessaging = !IsRequestCallBackChecked;//CheckBox状态设置
        IsExamFindings = false;
      }
    }

    public ICommand ElectronicMessagingCommand
    {
      get
      {
        return new RelayCommand<bool>(OnElectronicMessaging);
      }
    }

    private void OnElectronicMessaging(bool IsElectronicMessagingChecked)
    {
      // Checking clears request-callback and turns on exam findings; unchecking does nothing here.
      if (IsElectronicMessagingChecked)//电子会诊checked状态，申请回电就必须取消选中该状态
      {
        IsRequestCallBack = !IsElectronicMessagingChecked;
        IsExamFindings = true;
      }
    }

    public ClinicConsoleViewModel()
    {
      // Resolved once; every scan, comment, patient and review-state lookup in this class goes
      // through it.
      _dataAccess = ServiceLocator.GetService<IOrderDataService>();      
    }

    public ObservableCollection<ReviewedScanFilter> Filters {
      get { return _Filters; }
      set {
        if (_Filters == value) return;
        _Filters = value;
        OnPropertyChanged("Filters");
      }
    }

    public ObservableCollection<ScanDTO> ReviewedScans {
      get { return _reviewedScans; }
      set {
        if (_reviewedScans == value) return;
        _reviewedScans = value;
        OnPropertyChanged("ReviewedScans");
      }
    }

    public ObservableCollection<ScanReviewCommentDTO> ScanReviewComments {
      get { return _scanReviewComments; }
      set {
        if (_scanReviewComments == value) return;
        _scanReviewComments = value;
        OnPropertyChanged("ScanReviewComments");
      }
    }

    public PatientScan PatientScan {
      get { return _patientScan; }
      set {
        if (_patientScan == value) return;
        _patientScan = value;
        OnPropertyChanged("PatientScan");
      }
    }

    public ScanDTO CurrentScan {
      get { return _currentScan; }
      set {
        // Reassigning the same scan is ignored, so none of the loading below reruns.
        if (_currentScan == value) return;        
        _currentScan = value;
        OnPropertyChanged("SendCommentCommand");//SendCommentCommand只要CurrentScan发生变化，就执行一次

        // Steps run in this order: mark the scan selected and expand its group, load comments,
        // sync IsExamFindings, notify listeners, load patient data, and finally mark a new scan as
        // viewed.
        if (_currentScan != null) {
          _currentScan.IsSelected = true;
          // Only when the scan's own group is collapsed are the groups reset so that its group
          // alone is expanded; this needs _Filters loaded, which Initialize does first.
          if (!_currentScan.Filter.IsExpanded) {
            foreach (var item in _Filters) {
              if (item.Id == _currentScan.Filter.Id) {
                item.IsExpanded = true;
              }
              else {
                item.IsExpanded = false;
              }
            }
          }
          
          GetScanReviewComments(); //显示comment
          if(IsElectronicMessaging)
          {
            IsExamFindings = true;
          }
          else
          {
            IsExamFindings = false;
          }
          // The scan id is passed as the sender argument rather than this view model; on
          // deselection the sender is null.
          OnScanSelected(_currentScan.ScanId, null);//发送选择Scan的信息

          PatientScan = _dataAccess.GetPatientScanInfo(_currentScan.ScanId.ToString());
          //如果该Scan是新的未被查看过的Scan，则更新数据库在ScanReview表内该ScanId对应的ReviewState字段为0
          if (_currentScan.ReviewState ==1) {
            if (_dataAccess.SetReviewStateToScanReview(_currentScan.ScanId.ToString(), 0)) {
              _currentScan.ReviewState = 0;
            }
          }
        }
        else {
          // With no scan selected, comments and patient data are cleared and listeners get a null
          // sender.
          ScanReviewComments = null;
          OnScanSelected(null, null);        
          PatientScan = null;
        }
        // Raised after all loading so bindings see the finished state; ReviewedScanSelected is
        // derived from CurrentScan and needs its own notification.
        OnPropertyChanged("CurrentScan");
        OnPropertyChanged("ReviewedScanSelected");
      }
    }

    public bool ReviewedScanSelected {
      get { return _currentScan != null; }
    }

    public bool IsRequestCallBack {
      get { return _IsRequestCallBack; }
      set {
        if (_IsRequestCallBack == value) return;
        _IsRequestCallBack = value;
        // Also re-announces SendCommentCommand so the send button's binding is refreshed along
        // with the flag.
        OnPropertyChanged("SendCommentCommand");        
        OnPropertyChanged("IsRequestCallBack");
      }
    }

    public bool IsElectronicMessaging
    {
      get { return _IsElectronicMessaging; }
      set
      {
        if (_IsElectronicMessaging == value) return;
        // Turning messaging on asks for confirmation first; on Cancel the field keeps its old
        // value and no notification is raised. Turning it off needs no confirmation.
        if(value)
        {
          if(MessageBox.Show(Strings.OBDAVIO_ClinicConsoleViewModel_suggestion, Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
          {
            _IsElectronicMessaging = value;
            OnPropertyChanged("SendCommentCommand");
            OnPropertyChanged("IsElectronicMessaging");
          }
        }
        else
        {
          _IsElectronicMessaging = value;
          OnPropertyChanged("SendCommentCommand");
          OnPropertyChanged("IsElectronicMessaging");
        }        
      }
    }

    public bool IsExamFindings
    {
      get { return _IsExamFindings; }
      set
      {
        if (_IsExamFindings == value) return;
        _IsExamFindings = value;
        OnPropertyChanged("SendCommentCommand");
        OnPropertyChanged("IsExamFindings");
      }
    }

    public SCANREVIEWCOMMENT NewScanReviewComment {
      get { return _newScanReviewComment; }
      set {
        // Replaced with a new empty object after each successful send.
        if (_newScanReviewComment == value) return;
        _newScanReviewComment = value;
        OnPropertyChanged("NewScanReviewComment");
      }
    }

    /// <summary>
    /// Called from Initialize; rebuilds the groups, loads the doctor's reviewed scans and gives
    /// each group its own filtered view.
    /// </summary>
    private void GetReviewedScans() {//获取评论列表，用”filter“方式分类列举
      _Filters = CreateFilters(1);
      // _Filters is passed by ref, so the data service may change or replace the group collection;
      // backing fields are written directly, so no Filters or ReviewedScans change is raised here.
      _reviewedScans = _dataAccess.GetReviewedScans(GlobalViarable.UserId, ref _Filters);
      //将_reviewScans 按照不同的条件分成4个ListCollectionView，存放到category中
      int i = 1;
      // Each group gets a view showing only scans whose Filter.Id equals the group's Id.
      foreach (var category in _Filters) {
        category.FilteredEntities = GetFilteredScans(category.Id);
      }
      RegisterControls(_Filters);//注册CheckBox的checked事件，和自定义的事件
      // Looks only at the first group: if it is not already expanded it gets expanded, and the
      // loop ends after one pass either way.
      foreach (var category in _Filters) {
        if (category.IsExpanded) break;//已经指定专家组的，默认第一个展开
        category.IsExpanded = true;
        break;
      }
    }
    //获得过去一个周内或去过周内或去过两周所评论过的所有ScanId，
    // 并对存储这些符合条件的所有ScanId的_reviewedScans设定一个filter，将每次评论按时间
    //存储到不同的_reviewedScans中（this week，last week，two weeks，other）
    public ListCollectionView GetFilteredScans(int filterId) {
      // Returns null until the reviewed scans are loaded. Each call uses a new
      // CollectionViewSource, so every group holds a separate view over the same collection and
      // filtering one leaves the others alone; e.g. a scan whose Filter.Id is 99 shows only in the
      // older group.
      if (_reviewedScans != null) {
        var view = new CollectionViewSource() { Source = _reviewedScans }.View as ListCollectionView;
        view.Filter = o => {
          return (o as ScanDTO).Filter.Id == filterId;
        };
        return view;
      }
      return null;
    }

    private void GetScanReviewComments() {//在评论列表中选中一个Scan时，获得该Scan对应的所有评论
      // Requires CurrentScan to be set, and it is only called while a scan is selected; replacing
      // the whole collection raises ScanReviewComments once.
      ScanReviewCommentDTO[] collection = _dataAccess.GetScanReivewComments(CurrentScan.ScanId.ToString());
      ScanReviewComments = new ObservableCollection<ScanReviewCommentDTO>(collection);
    }

    #region IOrderingSystemViewModel接口实现
    /// <summary>
    /// Empty accessors discard subscriptions, so this view model never raises OnViewChange or
    /// OnShowNewOrderDialog.
    /// </summary>
    public event EventHandler OnViewChange {
      add { }
      remove { }
    }

    public event EventHandler OnShowNewOrderDialog {
      add { }
      remove { }
    }
    /// <summary>
    /// Always returns true. When o is given, its string form must be a Guid or the Guid constructor
    /// throws; if no loaded scan has that id, CurrentScan becomes null.
    /// </summary>
    public bool Initialize(object o) {
      GetReviewedScans();

      if(o!=null)
      {
        Guid scanId = new Guid(o.ToString());
        CurrentScan = _reviewedScans.FirstOrDefault(s =>
        {
          return s.ScanId == scanId;
        });
      }
      
      return true;
    }
    #endregion

    /// <summary>
    /// Only bit 1 of mask is checked: when set, four groups with Ids 1, 2, 3 and 99 are built,
    /// otherwise the collection is empty. Each group holds the same date test as an expression tree
    /// and as a delegate. Weeks start on Sunday: on a Wednesday DayOfWeek is 3, so this week starts
    /// on the Sunday three days back, last week covers the seven days before that, two weeks ago
    /// the seven days before those, and older covers anything earlier.
    /// </summary>
    private ObservableCollection<ReviewedScanFilter> CreateFilters(int mask)//四个不同的filter
    {
      ObservableCollection<ReviewedScanFilter> filters = new ObservableCollection<ReviewedScanFilter>();

      if((mask & 1) > 0)
      {
        ReviewedScanFilter filterThisWeek = new ReviewedScanFilter();
        filters.Add(filterThisWeek);
        filterThisWeek.Id = 1;
        filterThisWeek.Name = Strings.TCS_OrderListViewModel_titleThisWeek;
        DateTime startDay = DateTime.Today;
        int DayOfWeek = (int)startDay.DayOfWeek;
        startDay = startDay.AddDays(-DayOfWeek);
        ParameterExpression p = Expression.Parameter(typeof(ScanDTO));
        Expression memberExpressionBase = Expression.Property(p, "ReviewDate");
        // The conversion makes the property comparable with the DateTime constants below.
        memberExpressionBase = Expression.Convert(memberExpressionBase, typeof(DateTime));
        Expression exp = Expression.GreaterThanOrEqual(memberExpressionBase, Expression.Constant(startDay));
        filterThisWeek.Expression = Expression.Lambda<Func<ScanDTO, bool>>(exp, p);
        // startDay and endDay are reassigned further down, and lambdas capture variables rather
        // than values, so each delegate reads its bounds from its own local copy.
        DateTime thisWeekStart = startDay;
        filterThisWeek.LamdaQuery = r => {
          return r.ReviewDate >= thisWeekStart;
        };

        ReviewedScanFilter filterLastWeek = new ReviewedScanFilter();
        filters.Add(filterLastWeek);
        filterLastWeek.Id = 2;
        filterLastWeek.Name = Strings.TCS_OrderListViewModel_titleLastWeek;
        DateTime endDay = startDay;
        startDay = DateTime.Today.AddDays(- DayOfWeek - 7);
        Expression exp1 = Expression.GreaterThanOrEqual(memberExpressionBase, Expression.Constant(startDay));
        Expression exp2 = Expression.LessThan(memberExpressionBase, Expression.Constant(endDay));
        exp1 = Expression.AndAlso(exp1, exp2);
        filterLastWeek.Expression = Expression.Lambda<Func<ScanDTO, bool>>(exp1, p);
        DateTime lastWeekStart = startDay;
        DateTime lastWeekEnd = endDay;
        filterLastWeek.LamdaQuery = r => {
          return r.ReviewDate >= lastWeekStart && r.ReviewDate < lastWeekEnd;
        };

        ReviewedScanFilter filterTwoWeeksAgo = new ReviewedScanFilter();
        filters.Add(filterTwoWeeksAgo);
        filterTwoWeeksAgo.Id = 3;
        filterTwoWeeksAgo.Name = Strings.TCS_OrderListViewModel_titleTwoWeeksAgo;
        endDay = startDay;
        startDay = DateTime.Today.AddDays(- DayOfWeek - 7 -7);
        exp1 = Expression.GreaterThanOrEqual(memberExpressionBase, Expression.Constant(startDay));
        exp2 = Expression.LessThan(memberExpressionBase, Expression.Constant(endDay));
        exp1 = Expression.AndAlso(exp1, exp2);
        filterTwoWeeksAgo.Expression = Expression.Lambda<Func<ScanDTO, bool>>(exp1, p);
        DateTime twoWeeksAgoStart = startDay;
        DateTime twoWeeksAgoEnd = endDay;
        filterTwoWeeksAgo.LamdaQuery = r => {
          return r.ReviewDate >= twoWeeksAgoStart && r.ReviewDate < twoWeeksAgoEnd;
        };

        ReviewedScanFilter filterOlder = new ReviewedScanFilter();
        filters.Add(filterOlder);
        filterOlder.Id = 99;
        filterOlder.Name = Strings.TCS_OrderListViewModel_titleOlder;
        endDay = startDay;
        exp = Expression.LessThan(memberExpressionBase, Expression.Constant(endDay));
        filterOlder.Expression = Expression.Lambda<Func<ScanDTO, bool>>(exp, p);
        // endDay is not changed after this point, so capturing it directly still gives the older
        // bound.
        filterOlder.LamdaQuery = r => {
          return r.ReviewDate < endDay;
        };
      }
      return filters;
    }

    protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Expanding a group refreshes its view, then collapses every other group and clears their
      // selection.
      if (sender is ReviewedScanFilter && e.PropertyName == "IsExpanded" && (sender as ReviewedScanFilter).IsExpanded)
      {
        ReviewedScanFilter filter = sender as ReviewedScanFilter;
        filter.FilteredEntities = GetFilteredScans(filter.Id);
        DeSelectPreviousItem(filter.Id);
      }
      else if (e.PropertyName == "SelectedEntity")
      {
        // Any SelectedEntity change, including to null, is copied into CurrentScan; the cast
        // assumes the sender is a group.
        ReviewedScanFilter filter = sender as ReviewedScanFilter;
        CurrentScan = filter.SelectedEntity;
        if (filter.SelectedEntity != null)
        {
          // For a real selection, the other groups are collapsed and cleared, then other scans in
          // the expanded groups are unmarked so only the chosen scan stays marked.
          DeSelectPreviousItem(filter.Id);
          filter.SelectedEntity.IsSelected = true;
          foreach (var cat in _Filters)
          {
            if (cat.IsExpanded && cat.Id == filter.Id)
            {
              foreach (ScanDTO doc in cat.FilteredEntities)
              {
                if (doc.ScanId != filter.SelectedEntity.ScanId)
                  doc.IsSelected = false;
              }
            }
            else if (cat.IsExpanded)
            {
              foreach (ScanDTO doc in cat.FilteredEntities)
              {
                if (doc.IsSelected)
                  doc.IsSelected = false;                
              }
            }
          }
        }        
      }
    }

    private void DeSelectPreviousItem(int filterid)
    {
      // Collapses every expanded group except filterid, then unmarks and clears the selection of
      // each other group whose selected scan is still marked.
      foreach (var cat in Filters.Where(f => f.IsExpanded && f.Id != filterid).ToArray())
      {
        cat.IsExpanded = false;
      }

      foreach (var cat in Filters.Where(f => f.SelectedEntity != null && f.Id != filterid && f.SelectedEntity.IsSelected).ToArray())
      {
        cat.SelectedEntity.IsSelected = false;//取消上一个选中的消息
        cat.SelectedEntity = null;//这一行代码最关键
      }
    }
    private void OrderingSystemViewModel_OnReviewSelected(object sender, EventArgs e)
    {
      // Passes the event on only when something is subscribed.
      if(OnReviewSelected!=null) {
        OnReviewSelected(sender,e);
      }      
    }
  }
  
}
