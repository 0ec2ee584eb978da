/*
 * Carries a list of label ids together with a token string.
 */
using System.Collections.Generic;

namespace Tallarel.Api.ViewModels
{
    public class RequestListPriceGoldChannel
    {
        public List<int> LableIds { get; set; }

        public string Token { get; set; }
    }
}
