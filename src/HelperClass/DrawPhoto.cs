/*
 * Renders text onto downloaded images and saves them as JPEG or PNG files under the web root.
 * DrowTextToPhotoUrl downloads a background through GetStreamUrlPhoto and resizes it to 1080 ×
 * 1511. It can centre a resized header image on it, then draws each location's text with its own
 * font, colour and format, and saves the result with a quality-50 encoder parameter. SaveCalendar
 * builds ten date strings for today, loads templates from a JSON file, clears the export folder,
 * fills each template's locations in order and renders them one by one through DrowTextToPhotoUrl.
 * Both methods report failures through ResponceModel instead of throwing.
 */
using InfrastructureLayer.Models.Responce;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace Tallarel.Api.HelperClass
{
    public class DrawPhoto
    {
        /// <summary>
        /// Opens the URL with WebRequest and hands back the live response stream; network or HTTP
        /// errors surface as exceptions from GetResponse, which the caller here catches.
        /// </summary>
        public static Stream GetStreamUrlPhoto(string urlPhoto)
        {
            WebRequest request = WebRequest.Create(urlPhoto);
            WebResponse response = request.GetResponse();
            Stream responseStream = response.GetResponseStream();

            return responseStream;
        }

        /// <summary>
        /// Returns success with Message set to the saved file's site-relative path, e.g.
        /// savePhotoToAddress 'img', name 'a' and a '.png' source give '/img/a.png'; any exception
        /// instead returns failure with its message.
        /// </summary>
        public static ResponceModel DrowTextToPhotoUrl(ReqDrowPhoto req, string savePhotoToAddress, string savePhotoByName)
        {
            // خروجی متد
            ResponceModel result = new ResponceModel();

            // تصویر پس زمینه و تصویر هدر
            Bitmap bitmap = null;
            Bitmap headerPhoto = null;

            // A null PicAddress makes Path.GetExtension return null and ToLower throw, which ends
            // in the failure result.
            try
            {


                //فرمت تصویر 
                string extension = Path.GetExtension(req.PicAddress);

                //فرمت تصویر را به صورت حروف کوچک درمی آوردیم
                extension = extension.ToLower();


                // ما تصویر پس زمینه را از ادرسی که گرفتیم تنظیم میکنیم
                using (Stream stream = GetStreamUrlPhoto(req.PicAddress))
                using (Bitmap downloaded = (Bitmap)Image.FromStream(stream))
                {
                    downloaded.SetResolution(72, 72);
                    // The source is copied into a new 1080 × 1511 bitmap, so text coordinates
                    // always refer to that canvas whatever the source size; the downloaded image
                    // is disposed once the copy exists.
                    bitmap = new Bitmap(downloaded, new Size { Height = 1511, Width = 1080 });
                }


                if (!string.IsNullOrEmpty(req.PicHeaderAddress))
                {
                    using (Stream stream = GetStreamUrlPhoto(req.PicHeaderAddress))
                    using (Bitmap downloaded = (Bitmap)Image.FromStream(stream))
                    {
                        downloaded.SetResolution(72, 72);
                        // Width_PicHeader and Height_PicHeader must be positive, otherwise the
                        // Bitmap constructor throws and the render fails.
                        headerPhoto = new Bitmap(downloaded, new Size { Width = req.Width_PicHeader, Height = req.Height_PicHeader });
                    }
                }

                // The header is drawn before the text, so text can sit over it.
                using (Graphics g = Graphics.FromImage(bitmap)) // تصویر پس زمینه 
                {
                    // درج هدر
                    if (!string.IsNullOrEmpty(req.PicHeaderAddress))
                    {
                        Size W_H_bitMap = bitmap.Size;
                        Size W_H_header = headerPhoto.Size;
                        // Centres the header horizontally: a 600-wide header on the 1080-wide
                        // canvas gives x = (1080 − 600) / 2 = 240; the vertical position is
                        // Y_PicHeader.
                        var calcWidth = (W_H_bitMap.Width - W_H_header.Width) / 2;

                        g.DrawImage(headerPhoto, new Point(x: calcWidth, y: req.Y_PicHeader));
                    }


                    // درج متن داخل تصویر
                    var fontFamilyDir = new PrivateFontCollection();


                    string iransansFontPath = HostingEnvironment.MapPath("~/Content/Fonts/iransans.TTF");
                    string selfFontPath = HostingEnvironment.MapPath("~/Content/Fonts/P SinaBold.TTF");
                    string yekanFontPath = HostingEnvironment.MapPath("~/Content/Fonts/YEKAN.TTF");
                    string avinyFontPath = HostingEnvironment.MapPath("~/Content/Fonts/AVINY-700.TTF");

                    // AddFontFile throws when a font file is missing, failing the whole render
                    // even though drawing looks fonts up among installed families.
                    fontFamilyDir.AddFontFile(iransansFontPath);
                    fontFamilyDir.AddFontFile(selfFontPath);
                    fontFamilyDir.AddFontFile(yekanFontPath);
                    fontFamilyDir.AddFontFile(avinyFontPath);


                    // تک تک متن هایی که برای تصویر فرستاده شده اند را جداگانه به تصویر مورد نظر درج میکنیم
                    foreach (DrowTextInPhotoViewModel location in req.Locations)
                    {
                        // فونت و سایز فونت
                        // libgdiplus under Mono draws nothing with a private collection's family,
                        // so the installed family of the same name (fonts-farsiweb) is used.
                        var fontFamily = new FontFamily(location.FontFamily);
                        // FontFamily(string) throws ArgumentException for a name not found among
                        // installed fonts, and that failure ends the render.
                        Font font = new Font(fontFamily, (float)location.FontSize);

                        PointF point = new PointF(x: (float)location.X, y: (float)location.Y);


                        StringFormat stringFormat = new StringFormat();

                        // The template's integer is cast to StringFormatFlags with NoClip always
                        // added, and StringAlignment is cast the same way, so the JSON carries raw
                        // enum values.
                        stringFormat.FormatFlags = (StringFormatFlags)location.StringFormatFlag | StringFormatFlags.NoClip;
                        stringFormat.Alignment = (StringAlignment)location.StringAlignment;


                        // ColorHtmlCode is stored without '#', e.g. 'FF0000' becomes '#FF0000'; a
                        // code FromHtml cannot parse throws and fails the render.
                        SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#" + location.ColorHtmlCode));


                        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                        g.DrawString(location.Text, font, brush, point, stringFormat);

                        // Per-location GDI+ objects are disposed inside the loop so their handles
                        // are released before the next text.
                        font.Dispose();
                        fontFamily.Dispose();
                        stringFormat.Dispose();
                        brush.Dispose();
                    }
                    fontFamilyDir.Dispose();


                }


                var codecInfo = GetEncoder(ImageFormat.Jpeg);

                // Only a '.png' extension, in any case because of the earlier ToLower, selects
                // PNG; every other extension is saved as JPEG while keeping its own extension in
                // the file name.
                if (extension == ".png")
                {
                    codecInfo = GetEncoder(ImageFormat.Png);
                }
                else
                {
                    codecInfo = GetEncoder(ImageFormat.Jpeg);
                }

                // ذخیره ی فایل  با کیفیت 50 درصد
                EncoderParameters encoderPar = new EncoderParameters(1);
                encoderPar.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 50L);

                // App-relative virtual path mapped to disk by HostingEnvironment.MapPath; the file
                // name is savePhotoByName plus the source extension.
                string address = $"~/{savePhotoToAddress}/{savePhotoByName}{extension}";


                //ما نقشه را با یکی از فرمت های ژپگ یا پی ان جی براساس اطلاعات ارسالی ذخیره میکنیم
                bitmap.Save(HostingEnvironment.MapPath(address), codecInfo, encoderPar);

                result.IsSuccess = true;

                result.Message = String.Format("/" + savePhotoToAddress + "/{0}{1}", savePhotoByName, extension);


                return result;

            }

            catch (Exception ex)
            {
                result.IsSuccess = false;

                result.Message = ex.Message;
                return result;
            }
            finally
            {
                // Runs after success and failure alike; headerPhoto is still null when no header
                // address was given.
                bitmap?.Dispose();
                headerPhoto?.Dispose();
            }
        }

        public static ResponceModel SaveCalendar()
        {


            try
            {
                DateTime today = DateTime.Now;

                // GetTodayGhamari returns a day, month, year and month name through out
                // parameters; d, y and the name are printed.
                InfrastructureLayer.HelperClass.ConvertCalendar.GetTodayGhamari(out int d, out int m, out int y, out string ghamariMonthName);




                string dayOfWeek = InfrastructureLayer.HelperClass.ConvertCalendar.PersianDayOfWeek(today);

                string perMonthOfYear = InfrastructureLayer.HelperClass.ConvertCalendar.PerMonthOfYear(today);
                string monthOfYear = InfrastructureLayer.HelperClass.ConvertCalendar.MonthOfYearPersianLanguege(today);
                string perYear = InfrastructureLayer.HelperClass.ConvertCalendar.PerYear(today).ToString();

                string year = today.Year.ToString();
                string ghamariDay = d.ToString();
                string perDayOfMonth = InfrastructureLayer.HelperClass.ConvertCalendar.PerDayOfMonth(today).ToString();
                string dayOfMonth = today.Day.ToString();
                string ghamariYear = y.ToString();



                // The order of this list is the contract with the JSON: location n of every
                // template receives entry n.
                List<string> allItemForPrint = new List<string>()
                {
                   dayOfWeek,
                   perMonthOfYear,
                   monthOfYear,
                   ghamariMonthName,
                   perYear,

                   year,
                   ghamariDay,
                   perDayOfMonth,
                   dayOfMonth,
                    ghamariYear
                };




                var file = File.ReadAllText(HostingEnvironment.MapPath("~/Content/Calendar/PointData.json"));



                // A null result from deserialization is reported as the empty-file failure; an
                // empty array still clears the export folder and reports success.
                var templates = JsonConvert.DeserializeObject<List<ReqDrowPhoto>>(file);

                if (templates != null)
                {

                    // The export folder is emptied of files and subfolders, or created, before
                    // drawing, so after a failed run it holds only images made earlier in this
                    // run.
                    var address = HostingEnvironment.MapPath("~/Content/Calendar/Export");

                    if (Directory.Exists(address))
                    {
                        foreach (string file2 in Directory.GetFiles(address))
                        {
                            File.Delete(file2);
                        }

                        foreach (string folder2 in Directory.GetDirectories(address))
                        {
                            Directory.Delete(folder2, true);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(address);
                    }

                    // i starts at 1 so files are named Calendar_1, Calendar_2 and so on, while
                    // templates is indexed with i − 1.
                    for (int i = 1; i <= templates.Count; i++)
                    {
                        int IndexText = 0;
                        foreach (var item in templates[i - 1].Locations)
                        {
                            // A template with more than ten locations pushes IndexText past the
                            // end of allItemForPrint; the ArgumentOutOfRangeException lands in the
                            // outer catch and fails the run.
                            item.Text = allItemForPrint[IndexText];
                            IndexText++;
                        }

                        // The mediaUrl app setting is prepended to each template's PicAddress,
                        // changing the deserialized object before it is rendered.
                        templates[i - 1].PicAddress = System.Configuration.ConfigurationManager.AppSettings["mediaUrl"] + templates[i - 1].PicAddress;


                        // The first template that fails ends the run with its failure.
                        ResponceModel resDrow = DrowTextToPhotoUrl(templates[i - 1], "/Content/Calendar/Export/", "Calendar_" + i);
                        if (!resDrow.IsSuccess)
                        {
                            return resDrow;
                        }

                    }
                    return new ResponceModel { IsSuccess = true, Message = "استیکرهای تقویم آپدیت شدند." };
                }
                else
                {
                    return new ResponceModel { IsSuccess = false, Message = "فایل جیسون خالی میباشد." };
                }

            }
            catch (Exception e)
            {
                return new ResponceModel { IsSuccess = false, Message = e.Message };
            }




        }

        /// <summary>
        /// Linear search of the installed decoders by format GUID; null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }
            return null;
        }
    }
}
