// The start: does the phone's part for AccountHelper. Each line of standard input is one tap on the page,
// turned into the real command or property of MainViewModel; what the phone would show is printed.
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using AccountHelper.Common;
using AccountHelper.Model;
using AccountHelper.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;

namespace AccountHelper.Example
{
    public static class Program
    {
        public static void Main()
        {
            var mainVM = ViewModelLocator.Instance.MainVM;
            Messenger.Default.Register<Uri>(mainVM, "Navigation", page => Console.WriteLine("page: " + page));
            Messenger.Default.Register<int>(mainVM, "MainView_SelectedIndex", index =>
            {
                mainVM.SelectIndex = index;
                Console.WriteLine("tab: " + index);
            });

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    Tap(mainVM, words);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is IOException)
                {
                    Console.WriteLine("cannot read: " + line);
                }
            }
        }

        private static void Tap(MainViewModel mainVM, string[] words)
        {
            switch (words[0])
            {
                case "tab":
                    mainVM.SelectIndex = int.Parse(words[1]);
                    break;
                case "menu":
                    mainVM.MenuCommand.Execute(Enum.Parse<MenuType>(words[1]));
                    break;
                case "new":
                    mainVM.NewFromImageCommand.Execute(words[1]);
                    break;
                case "add":
                    mainVM.AddNewMoneyCommand.Execute(ReadMoney(words, 1));
                    break;
                case "update":
                    var money = ReadMoney(words, 2);
                    money.MoneyId = int.Parse(words[1]);
                    if (FindOnPage(mainVM, words[1]) != null)
                        mainVM.UpdateCommand.Execute(money);
                    break;
                case "copy":
                case "edit":
                case "delete":
                    var onPage = FindOnPage(mainVM, words[1]);
                    if (onPage != null)
                        (words[0] == "copy" ? mainVM.CopyCommand : words[0] == "edit" ? mainVM.EditCommand : mainVM.DeleteCommand).Execute(onPage);
                    break;
                case "pin":
                    mainVM.PinToStartCommand.Execute(null);
                    break;
                case "user":
                    if (words.Length > 2)
                    {
                        var fileName = Path.GetFileName(words[2]);
                        using (var target = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(fileName))
                        using (var source = File.OpenRead(words[2]))
                        {
                            source.CopyTo(target);
                        }
                        UserInfo.userInfo.ProfileImageUri = new Uri(fileName, UriKind.Relative);
                    }
                    UserInfo.userInfo.UserName = words[1];
                    mainVM.CurrentUser = UserInfo.userInfo;
                    break;
                case "list":
                    List(mainVM);
                    break;
                default:
                    Console.WriteLine("unknown tap: " + words[0]);
                    break;
            }
        }

        // add cost|charge AMOUNT DATE TITLE，标题为该行余下的部分
        private static Money ReadMoney(string[] words, int first)
        {
            return new Money
                       {
                           Type = words[first] == "cost" ? ChargeType.Cost : words[first] == "charge" ? ChargeType.Charge : throw new FormatException(),
                           Amount = decimal.Parse(words[first + 1], CultureInfo.InvariantCulture),
                           ChargeDate = DateTime.Parse(words[first + 2], CultureInfo.InvariantCulture),
                           ChargeTitle = string.Join(" ", words.Skip(first + 3))
                       };
        }

        private static Money FindOnPage(MainViewModel mainVM, string id)
        {
            var money = mainVM.CostsMoney.Concat(mainVM.ChargesMoney).FirstOrDefault(m => m.MoneyId.ToString() == id);
            if (money == null)
                Console.WriteLine("no record " + id + " on the page");
            return money;
        }

        private static void List(MainViewModel mainVM)
        {
            foreach (var money in mainVM.CostsMoney.Concat(mainVM.ChargesMoney))
                Console.WriteLine("{0} {1} {2:yyyy-MM-dd} {3} {4}", money.Type, money.MoneyId, money.ChargeDate, money.ChargeTitle, money.Amount);
            Console.WriteLine("CurCost {0} CurCharge {1}", UserInfo.userInfo.CurCost, UserInfo.userInfo.CurCharge);
            var newCharge = ViewModelLocator.Instance.NewChargeVM;
            Console.WriteLine("NewChargeVM: {0} {1} {2} {3:yyyy-MM-dd} {4} ({5})", newCharge.ChargeId, newCharge.SelectType.Key, newCharge.ChargeTitle, newCharge.DtDate, newCharge.MAmount, newCharge.SelectType.Value);
            Console.WriteLine("SettingVM: {0} {1}", ViewModelLocator.Instance.SettingVM.SettingsSelectIndex, ViewModelLocator.Instance.SettingVM.UserName);
            foreach (var tile in ShellTile.ActiveTiles)
            {
                var data = (StandardTileData)tile.Data;
                Console.WriteLine("tile {0}: {1}, back {2} {3}", tile.NavigationUri, data.Title, data.BackTitle, data.BackBackgroundImage);
            }
            Console.WriteLine(mainVM.ProfileImage.UriSource != null ? "picture: " + mainVM.ProfileImage.UriSource : "picture: read from isolated storage (" + mainVM.CurrentUser.ProfileImageUri + ")");
        }
    }
}
