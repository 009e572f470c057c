using AccountHelper.Common;

namespace AccountHelper.ViewModel
{
    public class ViewModelLocator
    {
        private static readonly ViewModelLocator instance = new ViewModelLocator();
        private MainViewModel mainVM;
        private SettingViewModel settingVM;
        private NewChargeViewModel newChargeVM;

        public static ViewModelLocator Instance
        {
            get { return instance; }
        }

        public MainViewModel MainVM
        {
            get { return mainVM ?? (mainVM = new MainViewModel { CurrentUser = UserInfo.userInfo }); }
        }

        public SettingViewModel SettingVM
        {
            get { return settingVM ?? (settingVM = new SettingViewModel()); }
        }

        public NewChargeViewModel NewChargeVM
        {
            get { return newChargeVM ?? (newChargeVM = new NewChargeViewModel()); }
        }
    }
}
