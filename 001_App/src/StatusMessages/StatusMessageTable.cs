using System;
using System.Collections.Generic;
using ErrorCatalog;
using Results;

namespace StatusMessages
{
    public static class StatusMessageTable
    {
        /// <summary>
        /// Every ResultCode with its ErrorMessages text; None gets the text ErrorMessages gives
        /// for a code it has no entry for.
        /// </summary>
        public static Dictionary<ResultCode, string> GetMessages()
        {
            Dictionary<ResultCode, string> messages = new Dictionary<ResultCode, string>();
            foreach (ResultCode code in Enum.GetValues(typeof(ResultCode)))
            {
                messages[code] = ErrorMessages.GetMessage((int)code);
            }
            return messages;
        }
    }
}
