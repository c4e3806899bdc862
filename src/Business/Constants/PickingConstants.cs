/*
 * State and type strings stored on pickings, moves and move lines; ConfirmPicking accepts only a
 * value in All, compared exactly, so case matters.
 */
namespace GALREVAN.SWarehouse.Business.Constants
{
    public static class PickingStates
    {
        public const string Draft = "draft";
        public const string Confirmed = "confirmed";
        public const string Done = "done";
        public const string Cancel = "cancel";
        public static readonly string[] All = { Draft, Confirmed, Done, Cancel };
    }

    public static class PickingTypes
    {
        public const string Incoming = "incoming";
        public const string Outgoing = "outgoing";
        public const string Internal = "internal";
    }
}
