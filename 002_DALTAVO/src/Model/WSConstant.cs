using DALTAVO.ViewModels;

namespace DALTAVO.Model
{
    /// <summary>
    /// Captions of the job action sheet, which are also the keys the pages switch on; the shared
    /// ones are JobActivity's, so both action sheets dispatch the same texts.
    /// </summary>
    public static class WSConstant
    {
        public const string JOB_SHOW_DETAIL = JobActivity.VIEW_DETAIL;
        public const string JOB_PRE_CALL = JobActivity.CONTACT_MERCHANT;
        public const string JOB_PRE_CALL_COMPLETE = "บันทึกผลการติดต่อร้านค้า";
        public const string JOB_CANCEL_CUSTOMER = JobActivity.CANCEL_CONTACT_MERCHANT;
        public const string JOB_CHECK_IN = JobActivity.CHECK_IN;
        public const string JOB_CLEAR_CHECKIN = JobActivity.CANCEL_CHECK_IN;
        public const string JOB_CHECK_OUT = JobActivity.CHECK_OUT;
        public const string JOB_CLEAR_CHECKOUT = JobActivity.CANCEL_CHECK_OUT;
        public const string JOB_CLOSE = JobActivity.CLOSE_JOB;
        public const string JOB_CONFIRM = "ยืนยันการปิดงาน";
        public const string JOB_WORKSHEET_INFO = JobActivity.PREVIEW_WORKSHEET;
    }
}
