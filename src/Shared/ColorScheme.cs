using App.Background;

namespace Shared
{
    /// <summary>
    /// The validator of a field (FieldBase.Validator): whether an input passes, the message of the last check,
    /// and the input as it is kept. Accepts and isValid check an input, ErrorMessage and errorText give the message,
    /// Normalize and filter give the input as it is kept.
    /// </summary>
    abstract class ColorScheme
    {
        string message = "";

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public bool TrimInput { get; set; } = true;

        public abstract bool Validate(string input);

        public bool Accepts(string input)
        {
            return Validate(input);
        }

        public bool isValid(string input)
        {
            return Validate(input);
        }

        public string ErrorMessage()
        {
            return Message;
        }

        public string errorText()
        {
            return Message;
        }

        public string Normalize(string input)
        {
            return TrimInput ? input.Trim() : input;
        }

        public string filter(string input)
        {
            return Normalize(input);
        }

        /// <summary>
        /// The validator of a plain field named fieldName: unless allowEmpty, it must hold something besides spaces.
        /// </summary>
        public static ColorScheme createDefaultValidator(string fieldName, bool allowEmpty)
        {
            return new RegexValidator(allowEmpty ? "" : @"\S", fieldName);
        }

        public static ColorScheme FromName(string fieldName, bool allowEmpty)
        {
            return createDefaultValidator(fieldName, allowEmpty);
        }
    }
}
