using GalaSoft.MvvmLight;

namespace AccountHelper.ViewModel
{
    public class SettingViewModel : ViewModelBase
    {
        private int settingsSelectIndex;
        private string userName;

        /// <summary>
        /// 0：设置，1：关于
        /// </summary>
        public int SettingsSelectIndex
        {
            get { return settingsSelectIndex; }
            set
            {
                settingsSelectIndex = value;
                RaisePropertyChanged("SettingsSelectIndex");
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }
    }
}
