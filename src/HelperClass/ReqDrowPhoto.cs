/*
 * Describes one image render for DrowTextToPhotoUrl, read from the calendar JSON: background and
 * optional header address, header placement and size, text locations.
 */
using System.Collections.Generic;
using System.Web;

namespace Tallarel.Api.HelperClass
{
    public class ReqDrowPhoto
    {
        public List<DrowTextInPhotoViewModel> Locations { get; set; }
        public string PicAddress { get; set; }
        public string PicHeaderAddress { get; set; }
        public int X_PicHeader { get; set; }
        public int Y_PicHeader { get; set; }
        public int Width_PicHeader { get; set; }
        public int Height_PicHeader { get; set; }
    }
}
