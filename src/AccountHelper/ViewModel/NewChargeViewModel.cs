using System;
using System.Collections.Generic;
using AccountHelper.Model;
using GalaSoft.MvvmLight;

namespace AccountHelper.ViewModel
{
    /// <summary>
    /// 新增或编辑费用页面
    /// </summary>
    public class NewChargeViewModel : ViewModelBase
    {
        private KeyValuePair<string, ChargeType> selectType;
        private int chargeId;
        private string chargeTitle;
        private DateTime dtDate;
        private decimal mAmount;

        public KeyValuePair<string, ChargeType> SelectType
        {
            get { return selectType; }
            set
            {
                selectType = value;
                RaisePropertyChanged("SelectType");
            }
        }

        public int ChargeId
        {
            get { return chargeId; }
            set
            {
                chargeId = value;
                RaisePropertyChanged("ChargeId");
            }
        }

        public string ChargeTitle
        {
            get { return chargeTitle; }
            set
            {
                chargeTitle = value;
                RaisePropertyChanged("ChargeTitle");
            }
        }

        public DateTime DtDate
        {
            get { return dtDate; }
            set
            {
                dtDate = value;
                RaisePropertyChanged("DtDate");
            }
        }

        public decimal MAmount
        {
            get { return mAmount; }
            set
            {
                mAmount = value;
                RaisePropertyChanged("MAmount");
            }
        }
    }
}
