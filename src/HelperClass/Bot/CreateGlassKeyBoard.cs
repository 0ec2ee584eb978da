/*
 * Builds Telegram inline keyboards from flat button lists. GlassKeyBoardPrices turns a price into
 * six callback buttons and works out how many go on each row. CreatGlassKeyborad then cuts the
 * flat button list into rows by those counts.
 */
using System;
using System.Collections.Generic;
using Telegram.Bot.Types.ReplyMarkups;

namespace Tallarel.Api.HelperClass.Bot
{
    public class CreateGlassKeyBoard
    {
        public static async System.Threading.Tasks.Task<InlineKeyboardMarkup> GlassKeyBoardPrices(int price)
        {
            // Offsets are +1000, +2000, +3000, then -1000, -2000, -3000; for price 5000 the
            // buttons read 6000, 7000, 8000, 4000, 3000, 2000, and a price below 3000 gives
            // negative labels.
            var list = new List<GlassKeyValue>();
            list.Add(new GlassKeyValue() {
            Text = (price + 1000).ToString(),
            Value = (price + 1000).ToString(),
            });
            list.Add(new GlassKeyValue()
            {
                Text = (price + 2000).ToString(),
                Value = (price + 2000).ToString(),
            });
            list.Add(new GlassKeyValue()
            {
                Text = (price + 3000).ToString(),
                Value = (price + 3000).ToString(),
            });
            list.Add(new GlassKeyValue()
            {
                Text = (price - 1000).ToString(),
                Value = (price - 1000).ToString(),
            });
            list.Add(new GlassKeyValue()
            {
                Text = (price - 2000).ToString(),
                Value = (price - 2000).ToString(),
            });
            list.Add(new GlassKeyValue()
            {
                Text = (price - 3000).ToString(),
                Value = (price - 3000).ToString(),
            });

            var keys = new List<InlineKeyboardButton>();

            foreach (var item in list)
            {
                // Each button's callback data is the same number as its label.
                keys.Add(InlineKeyboardButton.WithCallbackData(item.Text, item.Value));
            }

            // Rows are filled with forEachRow buttons, and the remainder j goes in the last row.
            // With six buttons j is 0 and ceil(6/2) is 3, giving [2, 2, 2]; five buttons would
            // give [2, 2, 1].
            int forEachRow = 2;
            int j = list.Count % forEachRow;
            var ratio = (decimal)list.Count / forEachRow;
            var roundedUp = Math.Ceiling(ratio);
            var numOfRow = (int)roundedUp;
            var forrow = new List<int>();
            for (int f = 0; f < numOfRow - 1; f++)
            {
                forrow.Add(forEachRow);
            }
            if (j == 0)
                forrow.Add(forEachRow);
            else
                forrow.Add(j);

            var btm = CreatGlassKeyborad(keys, forrow);

            return btm;
        }
        /// <summary>
        /// j runs across all rows, so each row takes the next numKEys buttons in order. A forrow
        /// total above keys.Count throws ArgumentOutOfRangeException, and buttons past the total
        /// are left out.
        /// </summary>
        public static InlineKeyboardMarkup CreatGlassKeyborad(List<InlineKeyboardButton> keys,
             List<int> forrow)
        {
            List<InlineKeyboardButton> lisBtn = null;

            var numOfRow = forrow.Count;
            var rows = new InlineKeyboardButton[numOfRow][];
            var i = 0;
            var j = 0;
            foreach (var numKEys in forrow)
            {
                lisBtn = new List<InlineKeyboardButton>();
                for (var k = 0; k < numKEys; k++)
                {
                    lisBtn.Add(keys[j]);
                    j++;
                }

                rows[i] = lisBtn.ToArray();
                i++;

            }

            // The jagged array converts implicitly to InlineKeyboardMarkup, with one inner array
            // per row.
            return rows;
        }
    }

    public class GlassKeyValue {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
