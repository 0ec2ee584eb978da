/*
 * Derives gold and coin prices from one input value, abShodeh, using fixed ratios, and can store
 * them per label id through PriceService. Every figure passes through PriceHelper.RoundTooman with
 * a step of 1000, and several are built from figures that were already rounded, so those are
 * rounded twice. Calc_TalaJahani_Async separately reads the stored prices of labels 23 and 1,
 * combines them, and inserts the result under label 57.
 */
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tallarel.Api.HelperClass
{
    public class CalcGold
    {
        #region Calc Lable

        /// <summary>
        /// Fills the view model and a label-id-to-price dictionary side by side. Only figures added
        /// to the dictionary are inserted, and only when saveToDb is true, each tagged with
        /// receivedDataFrom and priceSourceId. The model is returned whatever the inserts report.
        /// </summary>
        public static async Task<PriceGoldViewModel> Calc_Mesghal_Gram_Async(double abShodeh, string receivedDataFrom, bool saveToDb = true, int? priceSourceId = null)
        {



            var _priceService = new PriceService();

            var finalViewModel = new PriceGoldViewModel();

            double res = 0;
            // Label ids must stay distinct: Dictionary.Add throws ArgumentException on a repeated
            // key, which would end the method before any insert.
            var list = new Dictionary<int, double>();


            // مثقال 18
            finalViewModel.mesghal_18 = PriceHelper.RoundTooman(abShodeh * 750 / 705, 1000);
            // For abShodeh = 7,050,000 the expression above gives 7,050,000 × 750 / 705 =
            // 7,500,000 before RoundTooman.
            list.Add(40, finalViewModel.mesghal_18);

            // مثقال 20
            finalViewModel.mesghal_20 = PriceHelper.RoundTooman(abShodeh * 833 / 705, 1000);
            list.Add(41, finalViewModel.mesghal_20);

            // مثقال 21
            finalViewModel.mesghal_21 = PriceHelper.RoundTooman(abShodeh * 875 / 705, 1000);
            list.Add(46, finalViewModel.mesghal_21);

            //مثقال شمش999.9
            finalViewModel.mesghal_Shemsh = PriceHelper.RoundTooman(abShodeh * 999.9 / 705, 1000);

            // گرم 18
            res = finalViewModel.mesghal_18 / 4.6083;
            // Gram figures divide the rounded mesghal value by 4.6083, e.g. 7,500,000 / 4.6083 ≈
            // 1,627,498 before rounding.
            finalViewModel.Gram_18 = PriceHelper.RoundTooman(res, 1000);
            list.Add(3, finalViewModel.Gram_18);

            //گرم 24
            res = (abShodeh * 999.9 / 705) / 4.6083;
            // Gram_24 is taken straight from abShodeh, so it is rounded once, whereas Gram_Shemsh
            // below divides the rounded mesghal_Shemsh and can differ from it by a rounding step.
            finalViewModel.Gram_24 = PriceHelper.RoundTooman(res, 1000);
            list.Add(33, finalViewModel.Gram_24);

            // گرم20
            res = finalViewModel.mesghal_20 / 4.6083;
            finalViewModel.Gram_20 = PriceHelper.RoundTooman(res, 1000);
            list.Add(39, finalViewModel.Gram_20);

            // گرم21
            res = finalViewModel.mesghal_21 / 4.6083;
            finalViewModel.Gram_21 = PriceHelper.RoundTooman(res, 1000);
            list.Add(47, finalViewModel.Gram_21);

            //گرم شمش 999.9
            res = finalViewModel.mesghal_Shemsh / 4.6083;
            // mesghal_Shemsh, Gram_Shemsh and Geram_Shemsh_999 are set on the returned model but
            // not added to the dictionary, so they are never inserted.
            finalViewModel.Gram_Shemsh = PriceHelper.RoundTooman(res, 1000);

            // گرم شمش 99.5
            finalViewModel.Geram_Shemsh_995 = PriceHelper.RoundTooman((abShodeh * 995 / 705) / 4.6083, 1000);
            list.Add(54, finalViewModel.Geram_Shemsh_995);

            //گرم شمش 99.9
            finalViewModel.Geram_Shemsh_999 = PriceHelper.RoundTooman((abShodeh * 999 / 705) / 4.6083, 1000);

            //ارزش طلایی سکه
            finalViewModel.ArzesheTalaeeSekeh = PriceHelper.RoundTooman((abShodeh * 900 / 705) / 4.6083 * 8.12, 1000);
            list.Add(56, finalViewModel.ArzesheTalaeeSekeh);


            // سکه تمام بهار آزادی
            finalViewModel.Sek_Tamam = PriceHelper.RoundTooman(finalViewModel.ArzesheTalaeeSekeh, 1000);
            // Sek_Tamam is derived from the already rounded ArzesheTalaeeSekeh rather than from
            // abShodeh.
            list.Add(13, finalViewModel.Sek_Tamam);

            //تعدیل معاملات مقیم گرم طلا 18 عیار
            finalViewModel.TavizMotefaregheh = PriceHelper.RoundTooman(finalViewModel.Gram_18 - (finalViewModel.Gram_18 * 0.015), 1000);
            // These two take 1.5% and 2% off the rounded Gram_18; for 1,627,000 that is 1,602,595
            // and 1,594,460 before rounding.
            list.Add(67, finalViewModel.TavizMotefaregheh);

            //تعدیل مابهالتفاوت طلا
            finalViewModel.KharidMotefaregheh = PriceHelper.RoundTooman(finalViewModel.Gram_18 - (finalViewModel.Gram_18 * 0.020), 1000);
            list.Add(68, finalViewModel.KharidMotefaregheh);

            // قیمت سکه ضرب بانک مرکزی تمام
            finalViewModel.Sekeh_Tamam_QeireBanki = PriceHelper.RoundTooman((((((abShodeh / 4.6083) / 705) * 900) * 8.132)), 1000);
            // The three coin figures share the base abShodeh / 4.6083 / 705 × 900, scaled by
            // 8.132, 4.066 and 2.033, each factor half of the one before.
            list.Add(69, finalViewModel.Sekeh_Tamam_QeireBanki);

            //قیمت سکه ضرب بانک مرکزی نیم
            finalViewModel.Sekeh_nim_QeireBanki = PriceHelper.RoundTooman((((((abShodeh / 4.6083) / 705) * 900) * 4.066)), 1000);
            list.Add(70, finalViewModel.Sekeh_nim_QeireBanki);

            //قیمت سکه ضرب بانک مرکزی ربع
            finalViewModel.Sekeh_rob_QeireBanki = PriceHelper.RoundTooman((((((abShodeh / 4.6083) / 705) * 900) * 2.033)), 1000);
            list.Add(71, finalViewModel.Sekeh_rob_QeireBanki);

            string message = "";

            if (saveToDb)
            {
                // Inserts run one after another, each awaited before the next; a failed insert
                // does not stop the loop.
                foreach (var item in list)
                {
                    var insert = await _priceService.InsertAsync(lableId: item.Key, priceAmount: item.Value.ToString(), receivedDataFrom: receivedDataFrom, priceSourceId: priceSourceId);
                    if (!insert.IsSuccess)
                    {
                        message = message + $"⛔️LableId:{item.Key} = {item.Value}{Environment.NewLine}";
                    }
                    else
                    {
                        message = message + $"✅LableId:{item.Key} = {item.Value}{Environment.NewLine}";
                    }
                }
            }

            return finalViewModel;
        }

        #endregion


        #region ClientBot

        /// <summary>
        /// Reads the stored report prices of labels 23 and 1, multiplies them, divides by 9.57,
        /// rounds to a step of 1000 and inserts the result under label 57. A failed lookup returns
        /// a failure, and any exception returns its message.
        /// </summary>
        public static async Task<ResponceModel> Calc_TalaJahani_Async()
        {
            try
            {
                ReportLablePriceService _reportLablePriceService = new ReportLablePriceService();
                var found_dollar = _reportLablePriceService.GetReportLablePriceByLableId(23);
                var found_ons = _reportLablePriceService.GetReportLablePriceByLableId(1);

                if (found_dollar.IsSuccess && found_ons.IsSuccess)
                {
                    PriceService _priceService = new PriceService();
                    var jahani = (found_dollar.Entity.NewPrice * found_ons.Entity.NewPrice) / 9.57;
                    jahani = PriceHelper.RoundTooman(jahani, 1000);

                    var insert = await _priceService.InsertAsync(57, jahani.ToString(), receivedDataFrom: "ClientBot calc");

                    return new ResponceModel { IsSuccess = true, Message = "طلای جهانی محاسبه شد." };

                }

                return new ResponceModel { IsSuccess = false, Message = "انس یا دلار پیدا نشد." };
            }
            catch (Exception e)
            {
                return new ResponceModel { IsSuccess = false, Message = e.Message };

            }
        }

        #endregion


    }
}
