/*
 * Holds one fixed Thai user message under the name NOT_CONNECT.
 */
namespace DALTAVO.Messages
{
    internal static class ErrorMessage
    {
        public static string NOT_CONNECT => "ไม่พบการเชื่อมต่ออินเตอร์เน็ต";
    }
}
