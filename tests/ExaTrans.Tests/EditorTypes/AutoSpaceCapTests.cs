/*
 * Checks AutoSpaceCap.AutoSpaceAndCap, which fits dictated text to the characters around the range
 * it replaces by adding or dropping a leading space, capitalising and adding a trailing space.
 */
using TXTextControl;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;

namespace ExaTrans.Tests.EditorTypes
{
    public class AutoSpaceCapTests
    {
        /// <summary>
        /// The document text before and after the replaced range decides the leading space, the
        /// capital and the trailing space of dictated text.
        /// </summary>
        [Theory]
        [InlineData("", 0, 0, "the heart is normal", "The heart is normal")]
        [InlineData("Lungs clear.", 12, 12, "the heart is normal", " The heart is normal")]
        [InlineData("IMPRESSION:  ", 13, 13, "no acute findings", "No acute findings")]
        [InlineData("FINDINGS\n", 9, 9, "normal", "Normal")]
        [InlineData("The heart is", 12, 12, "normal", " normal")]
        [InlineData("The heart is ", 13, 13, "normal", "normal")]
        [InlineData("The heart is", 12, 12, ", normal", ", normal")]
        [InlineData("The heart lung", 10, 10, "and", "and ")]
        [InlineData("Size is [value] today", 8, 15, "normal", "normal")]
        public void FitsTextToItsContext(string document, int selStart, int selEnd, string text, string expected)
        {
            // Setting Text fills TextChars, so the function sees the same characters as the
            // document. For example, "Lungs clear." with the caret at 12 follows a full stop, so
            // "the heart is normal" gains both a leading space and a capital.
            using (var textControl = new TextControl { Text = document })
            {
                Assert.Equal(expected, AutoSpaceCap.AutoSpaceAndCap(text, textControl.TextChars, selStart, selEnd));
            }
        }
    }
}
