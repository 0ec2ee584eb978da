namespace Tallarel.Api.HelperClass
{
    // One text drawn on a template: StringFormatFlag and StringAlignment are the ints of the
    // System.Drawing enums, ColorHtmlCode is given without the leading "#".
    public class DrowTextInPhotoViewModel
    {
        public string Text { get; set; }
        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public int StringFormatFlag { get; set; }
        public int StringAlignment { get; set; }
        public string ColorHtmlCode { get; set; }
    }
}
