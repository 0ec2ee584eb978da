/*
 * Sends a Telegram reply keyboard built from a list of strings. SendListKeyToBot turns each string
 * into a KeyboardButton and computes row sizes from keyInRow. It then passes both to
 * CreateKeyboardButton, which slices the buttons into rows and sets ResizeKeyboard.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.ReplyMarkups;

namespace Tallarel.Api.HelperClass.Bot
{
    public class KeyboardBot
    {
        /// <summary>
        /// Consumes buttons in order with one running index j, giving row i exactly forRow[i]
        /// buttons; if forRow sums past buttons.Count, the indexer throws.
        /// </summary>
        public static ReplyKeyboardMarkup CreateKeyboardButton(List<KeyboardButton> buttons, List<int> forRow, bool resizeBtn = false)
        {
            var rows = new KeyboardButton[forRow.Count][];
            List<KeyboardButton> lisBtn = new List<KeyboardButton>();
            int i = 0, j = 0;

            foreach (var item in forRow)
            {
                lisBtn = new List<KeyboardButton>();
                for (int k = 0; k < item; k++)
                {
                    lisBtn.Add(buttons[j]);

                    j++;
                }
                rows[i] = lisBtn.ToArray();
                i++;
            }
           
            var res = new ReplyKeyboardMarkup(rows) { ResizeKeyboard = resizeBtn };
            return res;
        }
        public static async Task SendListKeyToBot(List<string> Keys,string chatId , int keyInRow = 1, bool sizeChieldBtn = false, string textMessage = "👇یکی از دکمه های زیر را انتخاب کنید")
        {
            try
            {
                var bot = new TelegramBotClient(new TelegramBotClientOptions(ConfigurationManager.AppSettings["token"], ConfigurationManager.AppSettings["botApiUrl"]));

                var listBtn = new List<KeyboardButton>();
                foreach (var item in Keys)
                {
                    // Each string converts implicitly to a KeyboardButton whose text is that
                    // string.
                    listBtn.Add(item);
                }

                var forrow = new List<int>();
                var forEachRow = keyInRow;
                // Same row math as the inline keyboard builder: seven keys with keyInRow 3 give j
                // 1 and ceil(7/3) 3, so forrow is [3, 3, 1]; a keyInRow of 0 throws
                // DivideByZeroException here.
                var j = listBtn.Count % forEachRow;
                var ratio = (decimal)listBtn.Count / forEachRow;
                var roundedUp = Math.Ceiling(ratio);
                var numOfRow = (int)roundedUp;
                for (int i = 0; i < numOfRow - 1; i++)
                {
                    forrow.Add(forEachRow);
                }

                if (j == 0)
                    forrow.Add(forEachRow);
                else
                    forrow.Add(j);

                var rkm = CreateKeyboardButton(listBtn, forrow, sizeChieldBtn);

                await bot.SendMessage(chatId, textMessage, linkPreviewOptions: false, replyMarkup: rkm);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so callers see any client or send error with its original
                // stack.
                throw;
            }

        }
    }
}
