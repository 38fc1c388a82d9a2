namespace Shared
{
    /// <summary>
    /// Base of the field rules of MyValidations.cs (RegexValidator, LengthValidator, RangeValidator, ListValidator):
    /// the name of the field that its messages give, and how the input is compared.
    /// </summary>
    abstract class ValidatorBase : ColorScheme
    {
        public string FieldName { get; set; }

        public bool CaseSensitive { get; set; }

        protected ValidatorBase(string fieldName)
        {
            FieldName = fieldName;
        }
    }
}
