/*
 * Builds a gift prompt from a Message in two steps. First it fills in the localised text and shows
 * it as a plain one-button Prompt with no callbacks. Then it lays out a row of reward items left
 * to right: any currency with an amount above zero comes first, followed by one item per content
 * id for crew, ships, evolution items, XP items, schematics and golden schematics. _nextItemX
 * carries the next item's position from one item to the next.
 */
using System.Collections.Generic;
using BountyStars.UserModel;
using UnityEngine;

namespace Popups
{
    /// <summary>
    /// A prompt that announces a gift: the message's text and a row of its rewards, one item
    /// each. Its parts are the prefab's.
    /// </summary>
    public class PromptGiftBox : Prompt
    {
        public MessageItem ItemPrefab;
        public Transform ItemRow;

        /// <summary>
        /// Local x in ItemRow for the next item, advanced by each item's Width: widths 1.5 and 2
        /// place items at 0 and 1.5, and leave 3.5 for the next.
        /// </summary>
        private float _nextItemX;

        /// <summary>
        /// The text is the localised message text with each [parameter] filled in.
        /// </summary>
        public void Init(Message message)
        {
            string text = LocalisedStrings.FindStringForKey(message.MessageText);
            foreach (KeyValuePair<string, string> parameter in message.MessageTextParameters)
            {
                // Every occurrence is replaced, so "[n] ships, [n] crew" with n=2 becomes "2
                // ships, 2 crew".
                text = text.Replace("[" + parameter.Key + "]", parameter.Value);
            }
            // Confirm only closes the prompt, and its label falls back to label_ok.
            Init(text, string.Empty, null, string.Empty, null, null, null);

            // The row starts at x = 0 before the first item is placed.
            _nextItemX = 0f;
            if (message.SoftCurrency > 0)
            {
                // Currency items pass an empty content id, and a currency with an amount of zero
                // or less adds no item.
                AddItem(message, MessageItem.Type.SoftCurrency, string.Empty);
            }
            if (message.HardCurrency > 0)
            {
                AddItem(message, MessageItem.Type.HardCurrency, string.Empty);
            }
            if (message.LootSaveCurrency > 0)
            {
                AddItem(message, MessageItem.Type.LootSaveCurrency, string.Empty);
            }
            AddItems(message, MessageItem.Type.Crew, message.Crew);
            AddItems(message, MessageItem.Type.Ship, message.Ships);
            AddItems(message, MessageItem.Type.EvolutionItem, message.EvolutionItems);
            AddItems(message, MessageItem.Type.XpItem, message.XpItems);
            AddItems(message, MessageItem.Type.Schematic, message.Schematics);
            AddItems(message, MessageItem.Type.GoldenSchematic, message.SchematicsGolden);
        }

        private void AddItems(Message message, MessageItem.Type type, List<string> contentIds)
        {
            // Each id adds its own item, so a repeated id shows twice.
            foreach (string contentId in contentIds)
            {
                AddItem(message, type, contentId);
            }
        }

        private void AddItem(Message message, MessageItem.Type type, string contentId)
        {
            MessageItem item = Instantiate(ItemPrefab);
            item.transform.SetParent(ItemRow);
            item.transform.localPosition = new Vector3(_nextItemX, 0f, 0f);
            _nextItemX += item.Width;
            item.Init(message, type, contentId);
        }
    }
}
