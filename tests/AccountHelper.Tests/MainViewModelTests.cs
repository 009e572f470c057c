using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using AccountHelper.Common;
using AccountHelper.Converters;
using AccountHelper.Model;
using AccountHelper.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using Xunit;

namespace AccountHelper.Tests
{
    // 这些测试共享静态状态（UserInfo、ViewModelLocator、ShellTile、Messenger、Console），在一个类里依次运行
    public class MainViewModelTests
    {
        private const string DbPath = "Data Source=isostore:/Account.sdf";
        private static readonly Uri DefaultPicture = new Uri("/Images/a97911.jpg", UriKind.Relative);
        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        private readonly List<object> messages = new List<object>();

        public MainViewModelTests()
        {
            Messenger.Default.Register<Uri>(this, "Navigation", messages.Add);
            Messenger.Default.Register<int>(this, "MainView_SelectedIndex", index => messages.Add(index));
        }

        private void DeleteDatabase()
        {
            if (store.FileExists("Account.sdf"))
                store.DeleteFile("Account.sdf");
        }

        private MainViewModel NewMainViewModel()
        {
            DeleteDatabase();
            return new MainViewModel { CurrentUser = UserInfo.userInfo };
        }

        private static Money NewMoney(ChargeType type, decimal amount, string title = "午饭")
        {
            return new Money { Type = type, Amount = amount, ChargeTitle = title, ChargeDate = new DateTime(2026, 12, 1) };
        }

        private static Uri Page(string name)
        {
            return new Uri("/View/" + name + ".xaml", UriKind.Relative);
        }

        [Fact]
        public void StartCreatesTheDatabaseAndBuildsTheMenu()
        {
            DeleteDatabase();

            var main = ViewModelLocator.Instance.MainVM;

            Assert.True(store.FileExists("Account.sdf"));
            Assert.Empty(main.CostsMoney);
            Assert.Equal(new[] { MenuType.New, MenuType.Account, MenuType.Mail, MenuType.Setting, MenuType.About },
                         main.MenuList.Select(m => m.Type));
            Assert.Equal(DefaultPicture, main.ProfileImage.UriSource);
        }

        [Fact]
        public void TabsLoadTheStoredRecords()
        {
            NewMainViewModel().AddNewMoneyCommand.Execute(NewMoney(ChargeType.Cost, 10));
            var main = new MainViewModel();
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Charge, 100));
            main = new MainViewModel();
            var busy = new List<bool>();
            GlobalLoading.Instance.PropertyChanged += (s, e) => busy.Add(GlobalLoading.Instance.IsBusy);

            main.SelectIndex = 0;
            main.SelectIndex = 3;
            Assert.Empty(main.ChargesMoney);
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Charge, 50));
            main.SelectIndex = 2;
            Assert.Equal(new[] { 100m, 50m }, main.ChargesMoney.Select(m => m.Amount));
            Assert.Equal(new[] { true, false }, busy);

            var costs = main.CostsMoney;
            var changed = new List<string>();
            main.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            main.SelectIndex = 1;
            Assert.Same(costs, main.CostsMoney);
            costs.Clear();
            main.SelectIndex = 1;
            Assert.Equal(10m, main.CostsMoney.Single().Amount);
            Assert.Single(changed, "CostsMoney");
        }

        [Fact]
        public void MenuNavigatesSetsTheSettingsPageAndMails()
        {
            var main = NewMainViewModel();
            var output = new StringWriter();
            Console.SetOut(output);

            foreach (var type in new[] { MenuType.New, MenuType.Chart, MenuType.Setting })
                main.MenuCommand.Execute(type);
            Assert.Equal(0, ViewModelLocator.Instance.SettingVM.SettingsSelectIndex);
            Assert.Equal(UserInfo.userInfo.UserName, ViewModelLocator.Instance.SettingVM.UserName);
            foreach (var type in new[] { MenuType.About, MenuType.Account, MenuType.Mail })
                main.MenuCommand.Execute(type);

            Assert.Equal(1, ViewModelLocator.Instance.SettingVM.SettingsSelectIndex);
            Assert.Equal(new object[] { Page("NewChargeView"), Page("ChartView"), Page("SettingView"), Page("SettingView"), 3 }, messages);
            Assert.Contains(ResourcesConstants.EmailAddress, output.ToString());
        }

        [Fact]
        public void NewFromImagePresetsTheType()
        {
            var main = NewMainViewModel();

            main.NewFromImageCommand.Execute("cost");
            Assert.Equal(new KeyValuePair<string, ChargeType>("支出", ChargeType.Cost), ViewModelLocator.Instance.NewChargeVM.SelectType);
            main.NewFromImageCommand.Execute("charge");
            Assert.Equal(new KeyValuePair<string, ChargeType>("收入", ChargeType.Charge), ViewModelLocator.Instance.NewChargeVM.SelectType);
            Assert.Equal(new object[] { Page("NewChargeView"), Page("NewChargeView") }, messages);
        }

        [Fact]
        public void AddPutsRecordsInTheirListsAndBalancesAndStoresThem()
        {
            var main = NewMainViewModel();
            var cost = UserInfo.userInfo.CurCost;
            var charge = UserInfo.userInfo.CurCharge;

            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Cost, 12.5m, "午饭"));
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Charge, 1000m, "工资"));

            Assert.Equal(1, main.CostsMoney.Single().MoneyId);
            Assert.Equal(2, main.ChargesMoney.Single().MoneyId);
            Assert.Equal(cost + 12.5m, UserInfo.userInfo.CurCost);
            Assert.Equal(charge + 1000m, UserInfo.userInfo.CurCharge);
            var rows = new AccountDataContext(DbPath).Items.ToList();
            Assert.Equal(new[] { 1, 2 }, rows.Select(m => m.MoneyId));
            Assert.Equal(new[] { "午饭", "工资" }, rows.Select(m => m.ChargeTitle));
            Assert.Equal(new[] { ChargeType.Cost, ChargeType.Charge }, rows.Select(m => m.Type));
        }

        [Fact]
        public void CopyAndEditFillTheNewChargePage()
        {
            var main = NewMainViewModel();
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Charge, 1000m, "工资"));
            var newCharge = ViewModelLocator.Instance.NewChargeVM;
            newCharge.ChargeId = 0;

            main.CopyCommand.Execute(main.ChargesMoney[0]);
            Assert.Equal(0, newCharge.ChargeId);
            Assert.Equal("工资", newCharge.ChargeTitle);
            Assert.Equal(new DateTime(2026, 12, 1), newCharge.DtDate);
            Assert.Equal(1000m, newCharge.MAmount);
            Assert.Equal(ChargeType.Charge, newCharge.SelectType.Value);

            main.EditCommand.Execute(main.ChargesMoney[0]);
            Assert.Equal(1, newCharge.ChargeId);
            Assert.Equal(new object[] { Page("NewChargeView"), Page("NewChargeView") }, messages);
        }

        [Fact]
        public void UpdateStoresTheNewValuesAndMovesTheBalance()
        {
            var main = NewMainViewModel();
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Cost, 10m));
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Cost, 20m));
            var cost = UserInfo.userInfo.CurCost;

            main.UpdateCommand.Execute(new Money { MoneyId = 2, Type = ChargeType.Cost, Amount = 25m, ChargeTitle = "晚饭", ChargeDate = new DateTime(2026, 12, 2) });

            Assert.Equal(cost + 5m, UserInfo.userInfo.CurCost);
            Assert.Equal(new[] { "午饭", "晚饭" }, main.CostsMoney.Select(m => m.ChargeTitle));
            var stored = new AccountDataContext(DbPath).Items.Single(m => m.MoneyId == 2);
            Assert.Equal(25m, stored.Amount);
            Assert.Equal(new DateTime(2026, 12, 2), stored.ChargeDate);

            // 改变类型：记录按原金额移到另一列表及余额
            var charge = UserInfo.userInfo.CurCharge;
            main.UpdateCommand.Execute(new Money { MoneyId = 1, Type = ChargeType.Charge, Amount = 30m, ChargeTitle = "红包", ChargeDate = new DateTime(2026, 12, 1) });
            Assert.Equal(new[] { 2 }, main.CostsMoney.Select(m => m.MoneyId));
            Assert.Equal(new[] { 1 }, main.ChargesMoney.Select(m => m.MoneyId));
            Assert.Equal(cost - 5m, UserInfo.userInfo.CurCost);
            Assert.Equal(charge + 30m, UserInfo.userInfo.CurCharge);
            main.UpdateCommand.Execute(new Money { MoneyId = 1, Type = ChargeType.Cost, Amount = 30m, ChargeTitle = "红包", ChargeDate = new DateTime(2026, 12, 1) });
            Assert.Equal(new[] { 2, 1 }, main.CostsMoney.Select(m => m.MoneyId));
            Assert.Empty(main.ChargesMoney);
            Assert.Equal(cost + 25m, UserInfo.userInfo.CurCost);
            Assert.Equal(charge, UserInfo.userInfo.CurCharge);
        }

        [Fact]
        public void DeleteAsksAndOnlyOkRemoves()
        {
            var main = NewMainViewModel();
            main.AddNewMoneyCommand.Execute(NewMoney(ChargeType.Cost, 10m));
            var cost = UserInfo.userInfo.CurCost;
            var output = new StringWriter();
            Console.SetOut(output);

            Console.SetIn(new StringReader("cancel\n"));
            main.DeleteCommand.Execute(main.CostsMoney[0]);
            Assert.Contains("确定要删除这条费用？", output.ToString());
            Assert.Single(main.CostsMoney);
            Assert.Equal(cost, UserInfo.userInfo.CurCost);
            Assert.Single(new AccountDataContext(DbPath).Items);

            Console.SetIn(new StringReader("OK\n"));
            main.DeleteCommand.Execute(main.CostsMoney[0]);
            Assert.Empty(main.CostsMoney);
            Assert.Equal(cost - 10m, UserInfo.userInfo.CurCost);
            Assert.Empty(new AccountDataContext(DbPath).Items);
        }

        [Fact]
        public void PinToStartPinsOnceWithTheUsersBack()
        {
            var main = NewMainViewModel();
            var uri = new Uri("/View/MainView.xaml?selectIndex=3", UriKind.Relative);

            main.PinToStartCommand.Execute(null);
            main.PinToStartCommand.Execute(null);

            var data = (StandardTileData)ShellTile.ActiveTiles.Single(t => t.NavigationUri == uri).Data;
            Assert.Equal(UserInfo.userInfo.UserName, data.BackTitle);
            Assert.Equal(DefaultPicture, data.BackBackgroundImage);
        }

        [Fact]
        public void CurrentUserLoadsTheDefaultOrACustomPicture()
        {
            var main = NewMainViewModel();
            using (var file = store.CreateFile("me.jpg"))
                file.Write(new byte[] { 0xff, 0xd8 });
            try
            {
                UserInfo.userInfo.ProfileImageUri = new Uri("me.jpg", UriKind.Relative);
                main.CurrentUser = UserInfo.userInfo;
                Assert.Null(main.ProfileImage.UriSource);

                store.DeleteFile("me.jpg");
                Assert.Throws<IsolatedStorageException>(() => main.CurrentUser = UserInfo.userInfo);
            }
            finally
            {
                UserInfo.userInfo.ProfileImageUri = DefaultPicture;
            }
            main.CurrentUser = UserInfo.userInfo;
            Assert.Equal(DefaultPicture, main.ProfileImage.UriSource);
        }
    }

    public class BooleanToVisibilityConverterTests
    {
        [Fact]
        public void ConvertsBothWays()
        {
            var converter = new BooleanToVisibilityConverter();

            Assert.Equal(Visibility.Visible, converter.Convert(true, typeof(Visibility), null, CultureInfo.InvariantCulture));
            Assert.Equal(Visibility.Collapsed, converter.Convert(false, typeof(Visibility), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, converter.ConvertBack(Visibility.Visible, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, converter.ConvertBack(Visibility.Collapsed, typeof(bool), null, CultureInfo.InvariantCulture));
        }
    }
}
