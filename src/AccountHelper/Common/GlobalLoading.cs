using GalaSoft.MvvmLight;

namespace AccountHelper.Common
{
    /// <summary>
    /// 全局加载状态，页面的进度条绑定到 IsBusy
    /// </summary>
    public class GlobalLoading : ViewModelBase
    {
        private static readonly GlobalLoading instance = new GlobalLoading();
        private bool isBusy;

        public static GlobalLoading Instance
        {
            get { return instance; }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
    }
}
