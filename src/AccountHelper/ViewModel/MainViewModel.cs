/*
 * Drives the main page of a local money ledger. On construction it opens or creates a SQL CE
 * database in isolated storage and loads expense records into CostsMoney at once. Income records
 * go into ChargesMoney only when SelectIndex first becomes 2. Relay commands add, edit, update and
 * delete records, and each one keeps the two lists, the running totals on UserInfo.userInfo and
 * the database in step. Page changes are requested by sending a relative Uri through the MVVM
 * Light messenger under the "Navigation" token, and the copy and edit flows fill NewChargeVM from
 * ViewModelLocator before navigating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using AccountHelper.Common;
using AccountHelper.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using Microsoft.Phone.Tasks;

namespace AccountHelper.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        #region Model

        /// <summary>
        /// Backing field for CurrentUser, filled from UserInfo.userInfo on the first get when it is
        /// still null.
        /// </summary>
        private User _currentUser;
        private BitmapImage _profileImage;
        /// <summary>
        /// Data context opened in InitData; every load and command reads or writes through it, so
        /// InitData must run before any of them.
        /// </summary>
        private AccountDataContext db;
        private int selectIndex;
        /// <summary>
        /// Set by LoadCharge so that returning to index 2 does not query the income rows again;
        /// nothing in this class sets it back to false.
        /// </summary>
        private bool isChargeLoaded;

        /// <summary>
        /// The getter caches UserInfo.userInfo; the setter stores value but builds ProfileImage
        /// from UserInfo.userInfo's image path, not from the assigned user.
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return _currentUser ?? (_currentUser = UserInfo.userInfo);
            }
            set
            {
                _currentUser = value;
                // With no user or no image path, ProfileImage keeps whatever it held before.
                if (UserInfo.userInfo != null && UserInfo.userInfo.ProfileImageUri != null)
                {
                    //将自定义的图片加载到settting中
                    if (UserInfo.userInfo.ProfileImageUri.ToString() != "/Images/a97911.jpg")
                    {
                        // Any path other than the bundled default image is read as a file in the
                        // app's isolated storage; FileMode.Open throws if that file is not there,
                        // and the using block closes the stream once SetSource has decoded it.
                        IsolatedStorageFile MyIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                        using (IsolatedStorageFileStream ImageStream = MyIsolatedStorage.OpenFile(UserInfo.userInfo.ProfileImageUri.ToString(), FileMode.Open))
                        {
                            // The new BitmapImage is assigned first, which raises ProfileImage's
                            // change notification, and SetSource then fills that same instance.
                            ProfileImage = new BitmapImage();
                            ProfileImage.SetSource(ImageStream);
                        }
                    }
                    else
                        ProfileImage = new BitmapImage { UriSource = UserInfo.userInfo.ProfileImageUri };
                }
                RaisePropertyChanged("CurrentUser");
            }
        }

        /// <summary>
        /// Image shown for the user's profile; the expression form of RaisePropertyChanged takes
        /// the property name from the lambda rather than from a string.
        /// </summary>
        public BitmapImage ProfileImage
        {
            get { return _profileImage; }
            set
            {
                _profileImage = value;
                RaisePropertyChanged(() => ProfileImage);
            }
        }

        /// <summary>
        /// Current page index; setting it loads the list that belongs to that index before the
        /// change is announced, while 0 and 3 load nothing.
        /// </summary>
        public int SelectIndex
        {
            get { return selectIndex; }
            set
            {
                selectIndex = value;

                switch (value)
                {
                    case 0:
                        break;
                    case 1:
                        // Expenses are queried again only when the list is null or empty, so with
                        // no expense rows stored each visit to index 1 runs the query again.
                        if (CostsMoney == null || CostsMoney.Count == 0)
                            LoadCost();
                        break;
                    case 2:
                        if (!isChargeLoaded)
                        {
                            // LoadCharge runs synchronously between the two IsBusy assignments, so
                            // the flag is true only while the query and the list fill run on this
                            // call.
                            GlobalLoading.Instance.IsBusy = true;
                            LoadCharge();
                            GlobalLoading.Instance.IsBusy = false;
                        }
                        break;
                    case 3:
                        break;
                }
                RaisePropertyChanged("SelectIndex");
            }
        }



        /// <summary>
        /// LoadCost replaces CostsMoney with a new collection, which is why its setter is private
        /// and LoadCost raises the change; ChargesMoney is created once and refilled in place.
        /// </summary>
        public ObservableCollection<Money> CostsMoney { get; private set; }
        public ObservableCollection<Money> ChargesMoney { get; private set; }

        /// <summary>
        /// Filled by InitMenu in display order.
        /// </summary>
        public ObservableCollection<MenuItem> MenuList { get; set; }

        public bool IsFirstLoad { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            // ChargesMoney must exist before anything touches it, because LoadCharge and
            // AddNewMoneyCommand add to it without creating it; CostsMoney is created later by
            // LoadCost inside InitData.
            ChargesMoney=new ObservableCollection<Money>();

                InitData();
                // InitData runs first, so the database and the expense list are ready before the
                // menu is built.
                InitMenu();
           
            IsFirstLoad = false;
        }

        private void InitData()
        {
            // The isostore: prefix puts Account.sdf in the app's isolated storage.
            var dbPath = "Data Source=isostore:/Account.sdf";
            db = new AccountDataContext(dbPath);
            
            // The database is created only on the first run; after that the existing file is
            // reused.
            if (!db.DatabaseExists())
            {
                db.CreateDatabase();
                db.SubmitChanges();
            }
            // Only expenses load at start-up; income waits until SelectIndex is set to 2.
            LoadCost();
        }

        #region Command

        private RelayCommand<MenuType> menuCommand;
        /// <summary>
        /// Gets the MenuCommand.
        /// </summary>
        public RelayCommand<MenuType> MenuCommand
        {
            get
            {
                // One cached command serves every menu entry, built on first access; its parameter
                // picks navigation, a message or the mail composer.
                return menuCommand
               ?? (menuCommand = new RelayCommand<MenuType>(
                                     p =>
                                         {
                                             switch (p)
                                             {
                                                 case MenuType.New:
                                                     // The page change is left to whatever is registered
                                                     // for the "Navigation" token; this class only sends
                                                     // the target Uri.
                                                     Messenger.Default.Send(new Uri("/View/NewChargeView.xaml",
                                                                                        UriKind.Relative),
                                                                                "Navigation");
                                                     break;
                                                 case MenuType.Chart:
                                                     Messenger.Default.Send(new Uri("/View/ChartView.xaml",
                                                                                        UriKind.Relative),
                                                                                "Navigation");
                                                     break;
                                                 case MenuType.Setting:
                                                     //跳转到设置页面
                                                     ViewModelLocator.Instance.SettingVM.SettingsSelectIndex = 0;
                                                     // Setting and About open the same page and are told
                                                     // apart by SettingsSelectIndex 0 or 1, set before
                                                     // navigating; only Setting also copies the user
                                                     // name, which reads UserInfo.userInfo and so expects
                                                     // it to be set.
                                                     ViewModelLocator.Instance.SettingVM.UserName =
                                                     UserInfo.userInfo.UserName;
                                                     Messenger.Default.Send(new Uri("/View/SettingView.xaml",
                                                                                    UriKind.Relative),
                                                                                "Navigation");
                                                     break;
                                                 case MenuType.About:
                                                     ViewModelLocator.Instance.SettingVM.SettingsSelectIndex = 1;
                                                     //跳转到设置页面
                                                     Messenger.Default.Send(new Uri("/View/SettingView.xaml",
                                                                                    UriKind.Relative),
                                                                            "Navigation");
                                                     break;
                                                 // Account does not navigate: it sends 3 under
                                                 // "MainView_SelectedIndex" to switch the main page
                                                 // to index 3, the same index the pinned tile links
                                                 // to.
                                                 case MenuType.Account:
                                                     //转到账户按钮下
                                                     Messenger.Default.Send(3, "MainView_SelectedIndex");
                                                     break;
                                                 case MenuType.Mail:
                                                     // Opens the mail composer; any exception it raises
                                                     // reaches the command's caller.
                                                     SendMail();
                                                     break;
                                             }
                                         }));
            }
        }


        /// <summary>
        /// 从两个主界面图标跳转至
        /// </summary>
        private RelayCommand<string> newFromImageCommand;
        /// <summary>
        /// The parameter "cost" preselects the expense type; any other string, null included,
        /// preselects income, and both cases then open the new-charge page.
        /// </summary>
        public RelayCommand<string> NewFromImageCommand
        {
            get
            {
                return newFromImageCommand
                       ?? (newFromImageCommand = new RelayCommand<string>(p =>
                                                                     {
                                                                         if (p == "cost")
                                                                         {
                                                                             ViewModelLocator.Instance.NewChargeVM.
                                                                                 SelectType
                                                                                 = new KeyValuePair<string, ChargeType>
                                                                                       ("支出", ChargeType.Cost);
                                                                         }else
                                                                         {
                                                                             ViewModelLocator.Instance.NewChargeVM.
                                                                                 SelectType
                                                                                 = new KeyValuePair<string, ChargeType>
                                                                                       ("收入", ChargeType.Charge);
                                                                         }
                                                               
                                                                         Messenger.Default.Send(
                                                                             new Uri("/View/NewChargeView.xaml",
                                                                                     UriKind.Relative),
                                                                             "Navigation");
                                                                     }));
            }
        }

        /// <summary>
        /// 插入一条新的Charge记录
        /// </summary>
        private RelayCommand<Money> addNewMoneyCommand;
        /// <summary>
        /// Gets the AddNewMoneyCommand.
        /// </summary>
        public RelayCommand<Money> AddNewMoneyCommand
        {
            get
            {
                // Takes a new Money record, adds it to the list for its type and raises that
                // type's total, then stores it. For example, a Charge of 50 with CurCharge at 200
                // is appended to ChargesMoney and CurCharge becomes 250.
                return addNewMoneyCommand
                    ?? (addNewMoneyCommand = new RelayCommand<Money>(p=>
                                                                         {
                                                                             // 更新Ui
                                                                             Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                                                                                           {
                                                                                                                               //修改首页账户余额
                                                                                                                               if (p.Type == ChargeType.Charge)
                                                                                                                               {
                                                                                                                                   ChargesMoney.Add(p);
                                                                                                                                   UserInfo.userInfo.CurCharge += p.Amount;
                                                                                                                               }
                                                                                                                               else
                                                                                                                               {
                                                                                                                                   CostsMoney.Add(p);
                                                                                                                                   UserInfo.userInfo.CurCost += p.Amount;
                                                                                                                               }
                                                                                                                           });
                                                                             //插入记录到本地数据库
                                                                             db.Items.InsertOnSubmit(p);
                                                                             // InsertOnSubmit only queues the row; SubmitChanges
                                                                             // writes it to Account.sdf.
                                                                             db.SubmitChanges();
                                                                         }));
            }
        }


        private RelayCommand<Money> copyCommand;
        /// <summary>
        /// 复制费用(实际上跳转到编辑页面并显示数据)
        /// </summary>
        public RelayCommand<Money> CopyCommand
        {
            get
            {
                // Fills the new-charge form with p's values without touching NewChargeVM.ChargeId;
                // EditCommand differs only by setting that id first.
                return copyCommand
                    ?? (copyCommand = new RelayCommand<Money>(p=>
                                                                  {
                                                                      EditOrNew(p);
                                                                  }));
            }
        }

        private RelayCommand<Money> editCommand;
        /// <summary>
        /// 编辑一条Charge记录命令
        /// </summary>
        public RelayCommand<Money> EditCommand
        {
            get
            {
                return editCommand
                    ?? (editCommand = new RelayCommand<Money>(p =>
                                                                  {
                                                                      // Passes p's MoneyId to the form, which is the only
                                                                      // step that sets ChargeId in this class.
                                                                      ViewModelLocator.Instance.NewChargeVM.ChargeId=p.MoneyId;
                                                                      EditOrNew(p);

                                                                  }));
            }
        }

        private RelayCommand<Money> updateCommand;
        public RelayCommand<Money> UpdateCommand
        {
            get
            {
                // Looks up the tracked row by MoneyId. p carries the edited values and item is the
                // entity the context tracks. Because one context hands back the same instance for
                // a key, item is the object already held in the lists, so Remove and IndexOf find
                // it by reference.
                return updateCommand
               ?? (updateCommand = new RelayCommand<Money>(p =>
                                                               {
                                                                   //从数据库中获取数据 

                                                                   Money item = db.Items.First(x => x.MoneyId == p.MoneyId);
                                                                   // Writes p's edits onto the row and keeps the lists
                                                                   // and totals in step. For example, item is a Charge
                                                                   // of 30 and p is a Cost of 40: the move takes 30
                                                                   // from CurCharge and adds it to CurCost, appends
                                                                   // item to CostsMoney, then CurCost becomes CurCost -
                                                                   // 30 + 40, for a net change of +40 to costs and -30
                                                                   // to income.
                                                                   if (item != null)
                                                                   {
                                                                       //更新显示列表及账户余额
                                                                       //类型改变时，先按原金额将记录移到另一列表及余额
                                                                       if (item.Type != p.Type)
                                                                       {
                                                                           // A type change first moves the record to the other
                                                                           // list at its old amount, so the amount step below
                                                                           // only has to apply the difference.
                                                                           if (item.Type == ChargeType.Charge)
                                                                           {
                                                                               ChargesMoney.Remove(item);
                                                                               CostsMoney.Add(item);
                                                                               UserInfo.userInfo.CurCharge -= item.Amount;
                                                                               UserInfo.userInfo.CurCost += item.Amount;
                                                                           }
                                                                           else
                                                                           {
                                                                               CostsMoney.Remove(item);
                                                                               ChargesMoney.Add(item);
                                                                               UserInfo.userInfo.CurCost -= item.Amount;
                                                                               UserInfo.userInfo.CurCharge += item.Amount;
                                                                           }
                                                                       }
                                                                       // Finds item in whichever list now holds it; after
                                                                       // any move, that is the list matching p.Type.
                                                                       int index = ChargesMoney.IndexOf(item) >= 0 ? ChargesMoney.IndexOf(item) : CostsMoney.IndexOf(item);
                                                                       if (p.Type == ChargeType.Charge)
                                                                       {
                                                                           // Reassigning the same instance in its own slot
                                                                           // raises a Replace notification on the collection;
                                                                           // this comes before the field copies below.
                                                                           ChargesMoney[index] = item;
                                                                           // item.Amount still holds the old amount here,
                                                                           // because Amount is copied from p only afterwards;
                                                                           // copying it before this step would make the change
                                                                           // zero.
                                                                           UserInfo.userInfo.CurCharge = UserInfo.userInfo.CurCharge - item.Amount + p.Amount;
                                                                       }
                                                                       else
                                                                       {
                                                                           CostsMoney[index] = item;
                                                                           UserInfo.userInfo.CurCost = UserInfo.userInfo.CurCost - item.Amount + p.Amount;
                                                                       }
                                                                       
                                                                       // Copying the edited fields onto the tracked entity
                                                                       // is what lets SubmitChanges write an update for
                                                                       // this row.
                                                                       item.ChargeTitle = p.ChargeTitle;
                                                                       item.ChargeDate = p.ChargeDate;
                                                                       item.Amount = p.Amount;
                                                                       item.Type = p.Type;

                                                                       db.SubmitChanges();
                                                                   }
                                                               }));
            }
        }

        private RelayCommand<Money> deleteCommand;
        /// <summary>
        /// 删除费用记录
        /// </summary>
        public RelayCommand<Money> DeleteCommand
        {
            get
            {
                // Asks for confirmation first; Cancel returns before any list, total or row is
                // changed.
                return deleteCommand
                 ?? (deleteCommand = new RelayCommand<Money>(p =>
                                                                 {
                                                                     if ((MessageBox.Show("确定要删除这条费用？", "",
                                                                                  MessageBoxButton.OKCancel) ==
                                                                          MessageBoxResult.Cancel))
                                                                     {
                                                                         return;
                                                                     }

                                                                     // 更新Ui
                                                                     Deployment.Current
                                                                         .Dispatcher.BeginInvoke(()
                                                                                                 =>
                                                                                                     {
                                                                                                         // List removal and the total reduction are queued on
                                                                                                         // the dispatcher, while the database delete below
                                                                                                         // runs at once; Remove finds p only if p is the
                                                                                                         // instance held in the list.
                                                                                                         if (p.Type == ChargeType.Charge)
                                                                                                         {
                                                                                                             ChargesMoney.Remove(p);
                                                                                                             UserInfo.userInfo.CurCharge -= p.Amount;
                                                                                                         }
                                                                                                         else
                                                                                                         {
                                                                                                             CostsMoney.Remove(p);
                                                                                                             UserInfo.userInfo.CurCost -= p.Amount;
                                                                                                         }
                                                                                                     });
                                                                     //从数据库中删除
                                                                     db.Items.DeleteOnSubmit(p);
                                                                     // DeleteOnSubmit expects p to be an entity tracked
                                                                     // by db, as records loaded or inserted through this
                                                                     // context are.
                                                                     db.SubmitChanges();

                                                                 }));
            }
        }

        private RelayCommand pinToStartCommand;
        /// <summary>
        /// Gets the PinToStartCommand.
        /// </summary>
        public RelayCommand PinToStartCommand
        {
            get
            {
                // Writes the URI of every current tile to debug output, then pins a tile that
                // opens the main page at index 3, unless ShellTileHelper.IsPinned reports one
                // already exists for that Uri.
                return pinToStartCommand
                    ?? (pinToStartCommand = new RelayCommand(
                                          () =>
                                              {
                                                  //如果没有固定，则adtile
                                                  #region 输出当前已固定瓦片

                                                  IEnumerable<ShellTile> currentTiles = ShellTile.ActiveTiles;
                                                  if (null != currentTiles)
                                                  {
                                                      foreach (ShellTile tile in currentTiles)
                                                      {
                                                          Debug.WriteLine("Current Tile Uri :" + tile.NavigationUri);
                                                      }
                                                  }

                                                  #endregion

                                                  // The query string selectIndex=3 matches the index
                                                  // the Account menu entry sends.
                                                  var locationUri = new Uri("/View/MainView.xaml?selectIndex=3",
                                                                            UriKind.Relative);

                                                  if (!ShellTileHelper.IsPinned(locationUri))
                                                  {
                                                      //I/S文件uri的写法
                                                      var wm = new Uri("isostore:" + CurrentUser.ProfileImageUri);

                                                      //如果还是默认头像
                                                      if (UserInfo.userInfo.ProfileImageUri.ToString() ==
                                                          "/Images/a97911.jpg")
                                                          wm = new Uri("/Images/a97911.jpg", UriKind.Relative);

                                                      // The front shows Background.png and a fixed title;
                                                      // the back shows the user's name over wm. wm is an
                                                      // isostore: Uri for a custom image, or the relative
                                                      // path of the bundled image when the default is
                                                      // still set.
                                                      var data = new StandardTileData
                                                                     {
                                                                         Title = "账户助手",
                                                                         BackgroundImage =
                                                                             new Uri("Background.png",
                                                                                     UriKind.Relative),
                                                                         BackTitle = CurrentUser.UserName,
                                                                         BackBackgroundImage = wm

                                                                     };
                                                      ShellTileHelper.Pin(locationUri, data);
                                                  }
                                              }));
            }
        }
        #endregion

        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InitMenu()
        {
            // Items are added in the order the menu shows them, and each carries the MenuType that
            // MenuCommand switches on.
            MenuList=new ObservableCollection<MenuItem>();
            MenuList.Clear();
            MenuList.Add(new MenuItem { MenuName = "新增费用", IcoUrl = ResourcesConstants.MenuNew, Type =MenuType.New});
            MenuList.Add(new MenuItem { MenuName = "我的账户", IcoUrl = ResourcesConstants.MenuAccount, Type = MenuType.Account });
            MenuList.Add(new MenuItem { MenuName = "联系我", IcoUrl = ResourcesConstants.MenuMail, Type = MenuType.Mail });
            MenuList.Add(new MenuItem { MenuName = "设置", IcoUrl = ResourcesConstants.MenuSetting, Type = MenuType.Setting });
            MenuList.Add(new MenuItem { MenuName = "关于", IcoUrl = ResourcesConstants.MenuAbout, Type = MenuType.About });
        }

        void SendMail()
        {
            try
            {
                // Opens the phone's mail composer addressed to ResourcesConstants.EmailAddress;
                // the catch rethrows the same exception unchanged.
                var emailComposeTask = new EmailComposeTask { To = ResourcesConstants.EmailAddress };
               
                emailComposeTask.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region 数据操作
        /// <summary>
        /// Clears ChargesMoney and refills the same instance so existing bindings stay attached,
        /// then sets isChargeLoaded.
        /// </summary>
        private void LoadCharge()
        {
            if (ChargesMoney != null && ChargesMoney.Count > 0)
                ChargesMoney.Clear();

            //进椎本地数据
            var lstRecord = db.Items.Where(m => m.Type == ChargeType.Charge);
            // The query runs when enumerated, and each row is added on its own, raising one Add
            // notification per record.
            foreach (var item in lstRecord)
            {
                ChargesMoney.Add(item);
            }
            isChargeLoaded = true;
        }

        /// <summary>
        /// Builds a new collection from every Cost row and raises the change so bindings switch to
        /// it; unlike LoadCharge it does not mark anything as loaded.
        /// </summary>
        private void LoadCost()
        {
            //进椎本地数据

            var lstRecord = db.Items.Where(m => m.Type == ChargeType.Cost);
            CostsMoney = new ObservableCollection<Money>(lstRecord);
            RaisePropertyChanged(() => CostsMoney);
        }

        /// <summary>
        /// 固定或编辑,实际是编辑逻辑的console
        /// </summary>
        /// <param name="p"></param>
        private void EditOrNew(Money p)
        {
            //跳转至编辑页并显示详细信息
            ViewModelLocator.Instance.NewChargeVM.ChargeTitle = p.ChargeTitle;
            // Copies p's title, date and amount into the new-charge form; which record is updated
            // depends only on the ChargeId that EditCommand may have set.
            ViewModelLocator.Instance.NewChargeVM.DtDate = p.ChargeDate;
            ViewModelLocator.Instance.NewChargeVM.MAmount = p.Amount;
            // Each type is paired with the same label that NewFromImageCommand uses for it.
            if (p.Type == ChargeType.Charge)
            {
                ViewModelLocator.Instance.NewChargeVM.
                    SelectType
                    = new KeyValuePair<string, ChargeType>
                          ("收入", ChargeType.Charge);
            }
            else
            {
                ViewModelLocator.Instance.NewChargeVM.
                    SelectType
                    = new KeyValuePair<string, ChargeType>
                          ("支出", ChargeType.Cost);
            }


            // Navigation is requested only after every form value is set, so the page opens
            // already filled.
            Messenger.Default.Send(
                new Uri("/View/NewChargeView.xaml",
                        UriKind.Relative),
                "Navigation");
        }
        #endregion
    }
}
