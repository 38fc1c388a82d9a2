using System.Linq;
using System.Text.RegularExpressions;
using App.Strings;
using Shared;

namespace App.Background
{
    /// <summary>
    /// Matches the whole pattern against the untrimmed input; TrimInput and CaseSensitive are not
    /// consulted here. Message is reassigned on every call, so it always describes the latest
    /// input.
    /// </summary>
    class RegexValidator : ValidatorBase
    {
        string pattern;
        Regex regex;
        public RegexValidator(string pattern, string fieldName = "") : base(fieldName)
        {
            this.pattern = pattern;
            regex = new Regex(pattern);
        }
        public override bool Validate(string input)
        {
            // IsMatch succeeds on a match anywhere in the input unless the pattern itself is
            // anchored. A null input throws rather than failing validation.
            bool isValid = regex.IsMatch(input);
            if(isValid)
            {
                Message = StringTable.GetText0();
                return isValid;
            }
            Message = string.Concat(StringTable.GetPatternMismatchPrefix(), FieldName, StringTable.GetPatternMismatchSuffix());
            return isValid;
        }
    }
    /// <summary>
    /// Checks the character count against inclusive bounds. For example, min 3 and max 5 accept
    /// "abc" and "abcde" but reject "ab" and "abcdef".
    /// </summary>
    class LengthValidator : ValidatorBase
    {
        int minLength;
        int maxLength;
        public LengthValidator(int minLength, int maxLength, string fieldName = "") : base(fieldName)
        {
            this.minLength = minLength;
            this.maxLength = maxLength;
        }
        public override bool Validate(string input)
        {
            // Trimming happens before measuring, so "  ab  " counts as 2 characters when TrimInput
            // is set.
            if(TrimInput)
            {
                input = input.Trim();
            }
            bool isValid = input.Length >= minLength && !(input.Length > maxLength);
            if(isValid)
            {
                Message = StringTable.GetText0();
                return isValid;
            }
            // Equal bounds get the exact-length wording. The third format argument changes only
            // when maxLength is above 1.
            if(minLength == maxLength)
            {
                string plural = maxLength > 1 ? StringTable.GetText52() : StringTable.GetText0();
                Message = string.Format(StringTable.GetExactLengthFormat(), FieldName, maxLength, plural);
                return isValid;
            }
            Message = string.Format(StringTable.GetLengthRangeFormat(), FieldName, minLength, maxLength);
            return isValid;
        }
    }
    class RangeValidator : ValidatorBase
    {
        double minValue;
        double maxValue;
        public RangeValidator(double minValue, double maxValue, string fieldName = "") : base(fieldName)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }
        public override bool Validate(string input)
        {
            bool isValid = false;
            double value;
            // TryParse uses the current culture, so the decimal separator depends on the machine.
            // A null input goes to the not-a-number message rather than throwing. "NaN" can parse,
            // but it fails both comparisons and gets the range message.
            if(double.TryParse(input, out value))
            {
                // Both bounds are inclusive.
                isValid = value >= minValue && value <= maxValue;
                if(isValid)
                {
                    Message = StringTable.GetText0();
                }
                else
                {
                    Message = string.Format(StringTable.GetValueRangeFormat(), FieldName, minValue, maxValue);
                }
            }
            else
            {
                Message = string.Concat(FieldName, StringTable.GetNotANumberSuffix());
            }
            return isValid;
        }
    }
    class ListValidator : ValidatorBase
    {
        string[] allowedValues;
        public ListValidator(string[] allowedValues, string fieldName = "") : base(fieldName)
        {
            this.allowedValues = allowedValues;
        }
        public override bool Validate(string input)
        {
            if(TrimInput)
            {
                input = input.Trim();
            }
            bool isValid = false;
            // Membership is an exact element match, not a substring match.
            if(CaseSensitive)
            {
                isValid = allowedValues.Contains(input);
            }
            else
            {
                // The ordinal ignore-case comparison does not depend on the current culture.
                isValid = allowedValues.Contains(input, System.StringComparer.OrdinalIgnoreCase);
            }
            if(isValid)
            {
                Message = StringTable.GetText0();
            }
            else
            {
                Message = string.Concat(StringTable.GetNotInListPrefix(), FieldName);
            }
            return isValid;
        }
    }
}
