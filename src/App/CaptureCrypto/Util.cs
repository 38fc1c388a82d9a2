/*
 * Supplies static helpers for reading and rebuilding short math statements from StringTable
 * symbols, integer divisor, GCD and LCM arithmetic, decimal rounding and linear ranges, plus two
 * WinForms pieces: a single-choice highlight selector and a custom-painted progress panel. The
 * string helpers share the static symbol fields, which are read from StringTable once, when
 * Helpers is first used. Arrays built from those symbols keep the values they had then. GCD and
 * LCM both rest on Divisors, and LinearRange rests on RoundToDecimals and OrderOfMagnitude.
 * ThemeSelector owns ThemeTarget objects that share one SelectorColors and keeps at most one of
 * them in the active colors. ProgressIndicator keeps its settings in plain fields and on each
 * paint draws a ring or a thermometer bar, then centered text on top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Strings;

namespace App.CaptureCrypto
{
   
    /// <summary>
    /// All members are static; many are extension methods on object, string, int and lists, and the
    /// public static fields can be reassigned by any caller.
    /// </summary>
    public static class Helpers
    {
        #region CONSTANTS

        /// <summary>
        /// Epsilon below is computed from DecimalPlaces only once, during static initialization, so
        /// changing DecimalPlaces later leaves Epsilon at 10^-10; LinearRange reads DecimalPlaces
        /// at each call.
        /// </summary>
        public static int DecimalPlaces = 10;
        public static int SignificantDigits = 5;
        public static double Epsilon = Math.Pow(10, -1 * DecimalPlaces);
        public static double TinyEpsilon = Math.Pow(10, -12);

        public enum EqualityType { EQUAL, GREATER, GREATER_OR_EQUAL, LESS, LESS_OR_EQUAL, NONE }

        public enum Sign { PLUS, MINUS, ZERO }

        /// <summary>
        /// Builds a fresh map on every call by index into ComparisonOperators, whose entries 0 to 4
        /// are the same table texts as EqualSymbol, GreaterSymbol, GreaterOrEqualSymbol, LessSymbol
        /// and LessOrEqualSymbol. The indexer-style initializer overwrites a repeated key instead
        /// of throwing, so two equal texts would keep only the later enum value. NONE is never
        /// produced.
        /// </summary>
        public static Dictionary<String, EqualityType> BuildOperatorMap()
        {
            return new Dictionary<string, EqualityType>
            {
                [ComparisonOperators[0]] = EqualityType.EQUAL,
                [ComparisonOperators[1]] = EqualityType.GREATER,
                [ComparisonOperators[2]] = EqualityType.GREATER_OR_EQUAL,
                [ComparisonOperators[3]] = EqualityType.LESS,
                [ComparisonOperators[4]] = EqualityType.LESS_OR_EQUAL
            };
        }

        public static String ClosingSuffix = StringTable.GetText362();
        public static String JoinGap = StringTable.GetText363();
        public static String JoinSeparator = StringTable.GetText364();
        public static String OpeningPrefix = StringTable.GetText365();
        public static String LeftWrap = StringTable.GetText366();
        public static String RightWrap = StringTable.GetText367();
        public static String LeftCap = StringTable.GetText368();
        public static String RightCap = StringTable.GetText369();
        public static string LeftDelimiter = StringTable.GetText370();
        public static string RightDelimiter = StringTable.GetText371();
        public static string Separator = StringTable.GetText372();
        public static String PlusSymbol = StringTable.GetText11();
        public static String MinusSymbol = StringTable.GetText12();
        public static String SecondarySign = StringTable.GetText14();
        public static String TertiarySign = StringTable.GetText15();
        /// <summary>
        /// Static initializers run in textual order, so the symbol fields above are set before
        /// these arrays copy them; reassigning PlusSymbol later does not change SignSymbols.
        /// AlternateSignSymbols lists TertiarySign before SecondarySign.
        /// </summary>
        public static String[] SignSymbols = new String[] { PlusSymbol, MinusSymbol };
        public static String[] AlternateSignSymbols = new String[] { TertiarySign, SecondarySign };
        public static String[] AllSignSymbols = new String[] { PlusSymbol, MinusSymbol, TertiarySign, SecondarySign };
        public static String LeftBrace = StringTable.GetText373();
        public static String RightBrace = StringTable.GetText374();
        public static String LeftSeparator = StringTable.GetText375();
        public static String RightSeparator = StringTable.GetText376();
        public static String EmptyMarker = StringTable.GetText377();
        /// <summary>
        /// The NoEqual variant holds the same entries minus the first one, table text 29, which is
        /// also EqualSymbol.
        /// </summary>
        public static string[] ComparisonOperators = new String[] { StringTable.GetText29(), StringTable.GetText293(), StringTable.GetText378(), StringTable.GetText295(), StringTable.GetText379() };
        public static string[] ComparisonOperatorsNoEqual = new String[] { StringTable.GetText293(), StringTable.GetText378(), StringTable.GetText295(), StringTable.GetText379() };
        public static String EqualSymbol = StringTable.GetText29();
        public static String GreaterSymbol = StringTable.GetText293();
        public static String LessSymbol = StringTable.GetText295();
        public static String GreaterOrEqualSymbol = StringTable.GetText378();
        public static String LessOrEqualSymbol = StringTable.GetText379();

        #endregion

        /// <summary>
        /// Replaces every occurrence of table text 34 with table text 0; JoinWithOperator places
        /// the same text 34 on both sides of its operator.
        /// </summary>
        public static string ReplaceMarker(string s)
        {
            return s.Replace(StringTable.GetText34(), StringTable.GetText0());
        }
        /// <summary>
        /// Trims each token, optionally applies ReplaceMarker, then drops any token that equals
        /// table text 0; kept tokens stay in input order.
        /// </summary>
        public static String[] CleanTokens(string[] tokens, bool removeSpaces = true)
        {
            int length = tokens.Length;
            List<String> results = new List<String>();
            for (int i = 0; i < length; i++)
            {
                String value = tokens[i].Trim();

                if (removeSpaces)
                {
                    value = ReplaceMarker(value);
                }
                if (value != StringTable.GetText0())
                {
                    results.Add(value);                  
                }
             }

             return results.ToArray();
        }

        /// <summary>
        /// Empty input comes back unchanged; a first character accepted by Char.IsDigit, which
        /// includes any Unicode decimal digit, gets PlusSymbol in front.
        /// </summary>
        public static string PrefixIfDigit(string s)
        {
            if (s.Length == 0)
            {
                return s;
            }
            if (Char.IsDigit(s[0]))
            {
                return PlusSymbol + s;
            }
            return s;
        }

        /// <summary>
        /// Collects successive non-overlapping matches from left to right, returns an empty list
        /// when nothing matches, and compiles the pattern anew on each call.
        /// </summary>
        public static List<String> MatchAll(string s, string pattern)
        {
            List<String> results = new List<String>();
            Regex regex = new Regex(pattern);
            for (Match match = regex.Match(s); match.Success; match = match.NextMatch())
            {
                results.Add(match.Value);
            }

            return results;
        }

        /// <summary>
        /// Walks three regex match sequences in lockstep, so entry i of each list comes from the
        /// i-th match of its own pattern, and only the parameter-name matches decide how many
        /// entries there are. With the default patterns, "5_(x)" gives parameter name "5" (digits
        /// followed by _(word)) and name "x" (the word inside _( )), and the sign list takes the
        /// i-th +, -, * or / anywhere in the text. The result keys are table texts 30, 348 and 349.
        /// </summary>
        public static Dictionary<string, List<string>> ExtractParts(string mathStatement, string regExParamNames = "\\d+(?=_\\(\\w+\\))",
                                                                                  string regExCompoFNames = "(?<=_\\()\\w+(?=\\))", string regExSigns = "[+\\-*/]")
        {
            // Signs are paired with terms only by match order, so when PlusSymbol matches
            // regExSigns, a leading digit term gets a sign of its own and the pairing does not
            // shift by one.
            mathStatement = PrefixIfDigit(mathStatement); // erforderlich!
            List<string> paramNamesList = new List<string>();
            List<string> compoFNList = new List<string>();
            List<string> signList = new List<string>();
           
            Regex reParamNames = new Regex(regExParamNames);
            Regex reCompo = new Regex(regExCompoFNames);
            Regex reSign = new Regex(regExSigns);
            
            Match mPN = reParamNames.Match(mathStatement);
            Match mCN = reCompo.Match(mathStatement);
            Match mP = reSign.Match(mathStatement);
           
            while (mPN.Success)
            {
                paramNamesList.Add(mPN.Value);
                compoFNList.Add(mCN.Value);
                signList.Add(mP.Value);
                mPN = mPN.NextMatch();
                mCN = mCN.NextMatch();
                mP = mP.NextMatch();
            }

            return new Dictionary<string, List<string>>
            {
                [StringTable.GetText30()] = paramNamesList,
                [StringTable.GetText348()] = compoFNList,
                [StringTable.GetText349()] = signList,
            };
        }

        /// <summary>
        /// An exact, case-sensitive match against the two main sign symbols; null, the alternate
        /// signs or any other text give ZERO.
        /// </summary>
        public static Sign ParseSign(String signStr)
        {
            if (PlusSymbol.Equals(signStr))
            {
                return Sign.PLUS;
            }
            if (MinusSymbol.Equals(signStr))
            {
                return Sign.MINUS;
            }
            return Sign.ZERO;
        }

        public static String JoinWithSeparator(this Object x, Object o = null)
        {
            // A null o is replaced by table text 350; the result is x, JoinSeparator, o, then
            // ClosingSuffix.
            if (o == null) o = StringTable.GetText350();
            return x.ToString() + JoinSeparator + o.ToString() + ClosingSuffix;
        }

        public static String JoinWithGap(this Object x, Object o)
        {
            return x.ToString() + JoinGap + o.ToString() + ClosingSuffix;
        }

        public static String JoinWithLabel(this Object x, Object o)
        {
            // A null o concatenates as nothing, leaving x followed by table text 351.
            return x.ToString() + StringTable.GetText351() + (o != null ? o.ToString() : null);
        }

        public static String JoinWithOperator(this Object x, Object o, String op = "+")
        {
            // op defaults to the literal "+", not to PlusSymbol; a null o adds nothing after the
            // operator.
            return x.ToString() + StringTable.GetText34() + op + StringTable.GetText34() + (o != null ? o.ToString() : null);
        }

        public static String EncloseWithPrimary(this Object x)
        {
            // The same table text goes on both sides; the other Enclose helpers use distinct left
            // and right texts.
            return StringTable.GetText352() + x.ToString() + StringTable.GetText352();
        }

        public static String AppendDelimiter(this Object x)
        {
            return x.ToString() + StringTable.GetText353();
        }

        public static String EncloseWithSecondary(this Object x)
        {
            return StringTable.GetText354() + x.ToString() + StringTable.GetText355();
        }

        public static String EncloseWithTertiary(this Object x)
        {
            return StringTable.GetText356() + x.ToString() + StringTable.GetText357();
        }

        public static String EncloseWithQuaternary(this Object x)
        {
            return StringTable.GetText358() + x.ToString() + StringTable.GetText359();
        }

        public static String EncloseWithQuinary(this Object x)
        {
            return StringTable.GetText360() + x.ToString() + StringTable.GetText361();
        }

        /// <summary>
        /// Starts with x, then for each term adds table text 29 (EqualSymbol's text) and the term,
        /// each followed by the AppendDelimiter text. The whole is wrapped by EncloseWithSecondary
        /// and then by EncloseWithTertiary, so the tertiary texts end up outermost. With no terms
        /// the result is x plus the delimiter, wrapped twice.
        /// </summary>
        public static String JoinAll(this Object x, params Object[] terms)
        {
            String result = x.AppendDelimiter();
            foreach (Object o in terms)
            {
                result = result + StringTable.GetText29().AppendDelimiter() + o.AppendDelimiter();
            }
            return result.EncloseWithSecondary().EncloseWithTertiary();
        }

        /// <summary>
        /// Replaces only the first occurrence found by IndexOf; an empty find or no occurrence
        /// returns x unchanged. Example: "abcabc" with find "bc" and replacement "X" gives index 1,
        /// head "a", tail from 3 "abc", result "aXabc". When the match starts at 0 or ends the
        /// string, head or tail keep table text 0.
        /// </summary>
        public static String ReplaceFirst(this String x, string find, string replacement)
        {
            int findLength = find.Length;
            int replacementLength = replacement.Length;
            if (findLength == 0) return x;
            int index = x.IndexOf(find);
            if (index < 0) return x;
            String head = StringTable.GetText0();
            String tail = StringTable.GetText0();
            if (index > 0)
            {
                head = x.Substring(0, index);
            }
            int tailStart = index + findLength;
            if (tailStart < x.Length)
            {
                tail = x.Substring(tailStart);
            }

            return head + replacement + tail;
        }

        /// <summary>
        /// Any non-negative length returns x untouched; only a negative length, such as the default
        /// -1, mirrors the symbol. Equal stays, greater and less swap, and greater-or-equal becomes
        /// less-or-equal. Every other input, including LessOrEqualSymbol and unknown text, becomes
        /// GreaterOrEqualSymbol.
        /// </summary>
        public static string InvertComparison(string x, double length = -1d)
        {
            if (length >= 0)
            {
                return x;
            }
            if (x == EqualSymbol)
            {
                return x;
            }
            if (x == GreaterSymbol)
            {
                return LessSymbol;
            }
            if (x == LessSymbol)
            {
                return GreaterSymbol;
            }
            if (x == GreaterOrEqualSymbol)
            {
                return LessOrEqualSymbol;
            }
            return GreaterOrEqualSymbol;
        }

        public static int GreatestCommonDivisor(this List<int> numbers)
        {
            // Copies the ints into doubles and delegates, so the double overload's rules apply
            // unchanged.
            List<double> dArr = new List<double>();
            numbers.ForEach(p => dArr.Add(p));
            return GreatestCommonDivisor(dArr);
        }

        /// <summary>
        /// Intersects the divisor lists of all numbers and returns the largest common one. Any zero
        /// or non-integral value returns 1 at once, and negatives use their absolute value through
        /// Divisors. Example {12, 18}: Divisors gives [1,12,2,6,3,4] and [1,18,2,9,3,6], the
        /// intersection is [1,2,6,3], and the max is 6. An empty list leaves divisors empty, and
        /// Max then throws InvalidOperationException.
        /// </summary>
        public static int GreatestCommonDivisor(this List<double> numbers)
        {
            List<int> divisors = new List<int>();

            int length = numbers.Count;

            foreach (double number in numbers)
            {
                // Convert.ToInt32 rounds half to even and throws OverflowException outside the int
                // range; the comparison below then rejects fractional input such as 2.5, which
                // rounds to 2.
                int intNumber = Convert.ToInt32(number);
                if (intNumber == 0)
                {
                    return 1;
                }
                if (intNumber != number)
                {
                    return 1;
                }
                List<int> newDivisors = intNumber.Divisors();

                if (divisors.Count == 0)
                {
                    divisors = newDivisors;
                }
                else
                {
                    divisors = divisors.Intersect(newDivisors).ToList();
                }
            }
            return divisors.Max();
        }

        public static int LeastCommonMultiple(this List<int> numbers)
        {
            // Copies into doubles and delegates to the double overload.
            List<double> tmp = new List<double>();
            numbers.ForEach(p => tmp.Add(p));
            return LeastCommonMultiple(tmp);
        }

        /// <summary>
        /// Folds pairwise from 1 with lcm = n * lcm / gcd(n, lcm). Example {4, 6}: 4*1/1 = 4, then
        /// 6*4/2 = 12. A zero makes that step 0, and every later step stays 0 because gcd with 0 is
        /// 1. A non-integer also gets gcd 1 and is multiplied in after rounding. An empty list
        /// returns 1.
        /// </summary>
        public static int LeastCommonMultiple(this List<double> numbers)
        {
            int lcm = 1;
            foreach (double number in numbers)
            {
                lcm = (Convert.ToInt32(number) * lcm) / GreatestCommonDivisor(new List<double> { number, lcm });
            }
            return lcm;
        }

        /// <summary>
        /// Returns the divisors of |number| unsorted: 1 and the number first, then each small
        /// divisor d followed by its cofactor number / d. Numbers up to 3 return [1, number], so 1
        /// gives [1,1] and 0 gives [1,0]. Example 16: 2 and 8 are added, then 4 once, giving
        /// [1,16,2,8,4].
        /// </summary>
        public static List<int> Divisors(this int number)
        {
            number = Math.Abs(number);
            List<int> divisors = new List<int>();
            divisors.Add(1);
            divisors.Add(number);
            if (number <= 3)
            {
                return divisors;
            }
            int limit = number / 2 + 1;
            int limit2 = limit;
            for (int d = 2; d < limit; d++)
            {
                // limit2 still holds number / (d - 1) here, and reaching it means d*d exceeds
                // number, so every divisor left is the cofactor of a smaller one already added.
                if (d >= limit2)
                {
                    break;
                }
                limit2 = number / d;
                bool isDivisor = number % d == 0;
                if (isDivisor)
                {
                    if (!divisors.Contains(d))
                    {
                        divisors.Add(d);
                    }
                    // At an exact square root, d equals its cofactor, so the cofactor is skipped
                    // to keep it from being listed twice.
                    if (d != limit2)
                    {
                        divisors.Add(number / d);
                    }
                }
            }
            return divisors;
        }

        /// <summary>
        /// With includeOriginals true, variants is the caller's own list object, so that list is
        /// extended in place and returned; otherwise a new list holds only the negatives. The count
        /// is taken before the loop, so only the original entries are negated: [2, 3] becomes [2,
        /// 3, -2, -3].
        /// </summary>
        public static List<int> AppendNegatives(this List<int> multiples, bool includeOriginals = true)
        {
            List<int> variants = new List<int>();
            if (includeOriginals)
            {
                variants = multiples;
            }
            int length = multiples.Count;
            for (int index = 0; index < length; ++index)
            {
                int negative = multiples[index] * -1;
                variants.Add(negative);
            }

            return variants;
        }

        /// <summary>
        /// Uses exact == and &lt; comparisons with no Epsilon tolerance; an op that matches none of
        /// the five symbols returns false.
        /// </summary>
        public static bool CompareWithSymbol(double left, double right, String op)
        {
            if (op == EqualSymbol)
            {
                return left == right;
            }

            if (op == LessSymbol)
            {
                return left < right;
            }

            if (op == LessOrEqualSymbol)
            {
                return left <= right;
            }

            if (op == GreaterSymbol)
            {
                return left > right;
            }

            if (op == GreaterOrEqualSymbol)
            {
                return left >= right;
            }

            return false;
        }

        /// <summary>
        /// A missing sign (table text 0) counts as PlusSymbol. Equal signs give PlusSymbol and
        /// differing ones give MinusSymbol, as when multiplying signs: MinusSymbol with MinusSymbol
        /// gives PlusSymbol, and table text 0 with MinusSymbol gives MinusSymbol.
        /// </summary>
        public static String EqualityToSign(String first, String second)
        {
            if (first == StringTable.GetText0())
            {
                first = PlusSymbol;
            }
            if (second == StringTable.GetText0())
            {
                second = PlusSymbol;
            }
            if (first == second)
            {
                return PlusSymbol;
            }
            return MinusSymbol;
        }

        /// <summary>
        /// gets value range and normalizes it 
        /// </summary>
        public static List<double> LinearRange(double start, double stop, int intermediatesCount, double distance)
        {
            List<double> range = new List<double>();
            // A distance of 0 means the step is derived from intermediatesCount; for example, 0 to
            // 1 with a count of 5 gives a step of 0.25.
            if (distance == 0)
            {
                distance = (stop - start) / (intermediatesCount - 1);
            }
            // The point count is then recomputed from the step, so a nonzero distance overrides
            // intermediatesCount. Example: 0 to 1 with distance 0.3 gives round(3.33)+1 = 4
            // points, 0, 0.3, 0.6, 0.9, and stop itself is not forced in.
            intermediatesCount = Convert.ToInt32(Math.Round((stop - start) / distance, MidpointRounding.AwayFromZero) + 1);
            range.Add(start);
            double current = start;
            // A rising step toward a lower stop returns only start. A falling step toward a lower
            // stop works: 1 to 0 by -0.5 gives 1, 0.5, 0. A falling step toward a higher stop
            // makes the count negative, so the loop adds nothing.
            if ((distance > 0) && (stop < start))
            {
                return range;
            }
            for (int i = 0; i < intermediatesCount - 1; ++i)
            {
                current += distance;
                // Only the stored copy is rounded; current keeps its unrounded sum, so rounding
                // does not feed into later points.
                range.Add(RoundToDecimals(current, DecimalPlaces));
            }
            return range;
        }

        /// <summary>
        /// rounds x to nround significant digits
        /// </summary>
        public static double RoundSignificant(double x, int nround)
        {
            // Zero is returned directly because Log10(0) is negative infinity.
            if (x == 0)
                return 0;
            // Scales |x| into [0.1, 1) by the next power of ten, rounds there and scales back:
            // 122.978 with 3 gives pow 1000, then 0.122978 rounds to 0.123, result 123.
            var pow = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x)) + 1));
            return Math.Sign(x) * pow * Math.Round(Math.Abs(x) / pow, nround, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// x=122.978 => 3, x=2.00003 => 1
        /// </summary>
        /// <returns>number of integer digits</returns>
        public static int OrderOfMagnitude(double x)
        {
            // For |x| below 1 the result is zero or negative: 0.5 gives 0, and 0.05 gives -1.
            if (x == 0)
            {
                return 0;
            }
            return Convert.ToInt32(Math.Floor(Math.Log10(Math.Abs(x)) + 1));
        }
        public static double RoundToDecimals(double x, int precision)
        {
            // Adds the integer digit count to precision, so 122.978 with precision 10 keeps 13
            // decimals, while |x| below 1 keeps precision. The cap of 15 is the most digits
            // Math.Round accepts for a double.
            int decimals = OrderOfMagnitude(x);
            return Math.Round(x, Math.Min(15, Math.Max(precision, precision + decimals)), MidpointRounding.AwayFromZero);
        }

        public static double[] RoundAll(double[] values, int precision)
        {
            // Writes into a new array and leaves the input untouched.
            double[] results = new double[values.Length];
            for (int i = 0; i < values.Length; ++i)
            {
                results[i] = RoundToDecimals(values[i], precision);
            }
            return results;
        }
    }

    /// <summary>
    /// Keeps one ThemeTarget highlighted; targets are found by any registered control or by
    /// insertion index, and switching reverts the previous target before applying the new one.
    /// </summary>
    internal class ThemeSelector
    {
        private SelectorColors colors;
        private ThemeTarget selected;
        private List<ThemeTarget> list = new List<ThemeTarget>();
        /// <summary>
        /// Registering the same control again points it at the newer target, while the older target
        /// stays in list.
        /// </summary>
        private Dictionary<System.Windows.Forms.Control, ThemeTarget> dict 
                                  = new Dictionary<System.Windows.Forms.Control, ThemeTarget>();

        public ThemeSelector(SelectorColors colors)
        {
            this.colors = colors;
        }

        /// <summary>
        /// pbox serves only as a lookup key and is not passed to ThemeTarget, so selecting through
        /// it recolors ctrl and label, not the picture box.
        /// </summary>
        public void AddTarget(EventHandler listen, System.Windows.Forms.Control ctrl = null, System.Windows.Forms.Label label = null, System.Windows.Forms.PictureBox pbox = null)
        {
            ThemeTarget controller = new ThemeTarget(colors, listen, ctrl, label);
            this.list.Add(controller);
            if (ctrl != null)
            {
                dict[ctrl] = controller;
            }
            if (label != null)
            {
                dict[label] = controller;
            }
            if (pbox != null)
            {
                dict[pbox] = controller;
            }
        }

        public void SelectByControl(System.Windows.Forms.Control ctrl)
        {
            // A control that was never registered is ignored.
            if (dict.ContainsKey(ctrl))
            {
                ThemeTarget controller = dict[ctrl];
                selectTarget(controller);
            }
        }

        public void SelectByIndex(int i)
        {
            // The index follows AddTarget call order; an index at or past Count does nothing.
            if (list.Count > i)
            {
                ThemeTarget controller = list[i];
                selectTarget(controller);
            }
        }

        private void selectTarget(ThemeTarget controller)
        {
            // ThemeTarget does not override Equals, so this is reference identity; reselecting the
            // current target returns before Apply, so its handler is not called again. Before the
            // first selection, selected is null and Equals(null) is false.
            if (controller.Equals(selected))
            {
                return;
            }
            if (selected != null)
            {
                selected.Revert();
            }
            controller.Apply();
            this.selected = controller;
        }
    }

    /// <summary>
    /// Wraps up to one control and one label plus a handler; Apply sets the active colors and calls
    /// the handler, while Revert restores the inactive colors without calling it.
    /// </summary>
    internal class ThemeTarget
    {
        private SelectorColors colorController;
        private System.Windows.Forms.Control control;
        private System.Windows.Forms.Label label;
        private EventHandler eventHandler;

        public ThemeTarget(SelectorColors colors, EventHandler listen, System.Windows.Forms.Control control = null, System.Windows.Forms.Label label = null)
        {
            colorController = colors;
            eventHandler = listen;
            this.control = control;
            this.label = label;
        }

        public void Apply()
        {
            if ((this.control != null))
            {
                this.control.BackColor = colorController.ActiveBackColor;
            }
            if ((this.label != null))
            {
                this.label.ForeColor = colorController.ActiveForeColor;
            }

            if (eventHandler != null)
            {
                // The handler gets a null sender and null EventArgs, so handlers passed to
                // AddTarget must not read either.
                this.eventHandler(null, null);
            }
        }

        public void Revert()
        {

            if ((this.control != null))
            {
                this.control.BackColor = colorController.InactiveBackColor;
            }
            if ((this.label != null))
            {
                this.label.ForeColor = colorController.InactiveForeColor;
            }
        }
    }

    /// <summary>
    /// Holds four colors fixed at construction and shared by every target of one selector.
    /// </summary>
    internal class SelectorColors
    {
        private Color activeForeColor;
        private Color inactiveForeColor;
        private Color activeBackColor;
        private Color inactiveBackColor;

        public System.Drawing.Color ActiveForeColor
        {
            get { return this.activeForeColor; }
        }

        public System.Drawing.Color InactiveForeColor
        {
            get { return this.inactiveForeColor; }
        }

        public System.Drawing.Color ActiveBackColor
        {
            get { return this.activeBackColor; }
        }

        public System.Drawing.Color InactiveBackColor
        {
            get { return this.inactiveBackColor; }
        }

        public SelectorColors(System.Drawing.Color activeForeColor, System.Drawing.Color inactiveForeColor, System.Drawing.Color activeBackColor, System.Drawing.Color inactiveBackColor)
        {

            this.activeForeColor = activeForeColor;
            this.inactiveForeColor = inactiveForeColor;
            this.activeBackColor = activeBackColor;
            this.inactiveBackColor = inactiveBackColor;
        }
    }

    /// <summary>
    /// Shows Value between Minimum and Maximum as a ring or a thermometer bar with optional
    /// centered text. Setters only store values; only size and Text changes call Invalidate here,
    /// so a new Value appears at the next repaint.
    /// </summary>
    public class ProgressIndicator : System.Windows.Forms.Panel
    {
        public int Maximum
        {
            get { return this.mMaxValue; }
            set { this.mMaxValue = value; }
        }

        public int Minimum
        {
            get { return this.mMinValue; }
            set { this.mMinValue = value; }
        }

        /// <summary>
        /// Value is not clamped; both draw methods divide by Maximum minus Minimum, so those two
        /// must differ.
        /// </summary>
        public int Value
        {
            get { return this.mValue; }
            set { this.mValue = value; }
        }

        public LineCap StartCap
        {
            get { return this.mLineCap1; }
            set { this.mLineCap1 = value; }
        }

        public LineCap EndCap
        {
            get { return this.mLineCap2; }
            set { this.mLineCap2 = value; }
        }

        /// <summary>
        /// StartColor is the enclosure track color and also outlines the text; EndColor fills the
        /// progress.
        /// </summary>
        public Color StartColor
        {
            get { return this.mEnclosureColor; }
            set { this.mEnclosureColor = value; }
        }

        public Color EndColor
        {
            get { return this.mProgressColor; }
            set { this.mProgressColor = value; }
        }

        /// <summary>
        /// In both shapes the progress stroke is twice RingThickness narrower than the enclosure
        /// stroke, leaving a visible enclosure rim around it.
        /// </summary>
        public int RingThickness
        {
            get { return this.mShapeWidth; }
            set { this.mShapeWidth = value; }
        }

        /// <summary>
        /// A value of 0 draws plain text with TextRenderer; any other value is the outline pen
        /// width.
        /// </summary>
        public int TextOutlineWidth
        {
            get { return this.mTextMode; }
            set { this.mTextMode = value; }
        }

        public int BorderWidth
        {
            get { return this.mOuterLineWidth; }
            set { this.mOuterLineWidth = value; }
        }

        public bool IsVertical
        {
            // A square control counts as horizontal.
            get { return this.Height > this.Width; }
        }

        public bool IsHorizontal
        {
            get { return this.Height <= this.Width; }
        }

        /// <summary>
        /// Caps the ring's pen width and, for anchor caps, sets the margin kept around the ring.
        /// </summary>
        public int Radius
        {
            get { return this.mSideLength; }
            set { this.mSideLength = value; }
        }

        public int NeedleWidth
        {
            get { return this.mTickSize; }
            set { this.mTickSize = value; }
        }

        public ProgressBarShape Shape
        {
            get { return this.progressBarShape; }
            set { this.progressBarShape = value; }
        }

        public bool ShowNeedle
        {
            // Read only by drawRing.
            get { return this.mTick; }
            set { this.mTick = value; }
        }
        /// <summary>
        /// Anchor caps are drawn larger than the line end, so both draw methods pull the line ends
        /// in further when a cap is one of these four.
        /// </summary>
        private bool isLineCap1Anchor()
        {
            return this.mLineCap1.Equals(LineCap.ArrowAnchor) || this.mLineCap1.Equals(LineCap.DiamondAnchor) || this.mLineCap1.Equals(LineCap.RoundAnchor) || this.mLineCap1.Equals(LineCap.SquareAnchor);
        }
        private bool isLineCap2Anchor()
        {
            return this.mLineCap2.Equals(LineCap.ArrowAnchor) || this.mLineCap2.Equals(LineCap.DiamondAnchor) || this.mLineCap2.Equals(LineCap.RoundAnchor) || this.mLineCap2.Equals(LineCap.SquareAnchor);
        }


        /// <summary>
        /// progressBarShape starts as THERMOMETER, the first enum member; the two colors are parsed
        /// from HTML color strings in StringTable.
        /// </summary>
        private ProgressBarShape progressBarShape;
        private int mValue;
        private int mMinValue;
        private int mMaxValue = 100;
        private System.Drawing.Drawing2D.LineCap mLineCap1 = System.Drawing.Drawing2D.LineCap.RoundAnchor;
        private System.Drawing.Drawing2D.LineCap mLineCap2 = System.Drawing.Drawing2D.LineCap.Round;
        private System.Drawing.Color mEnclosureColor = System.Drawing.ColorTranslator.FromHtml(StringTable.GetText380());
        private System.Drawing.Color mProgressColor = System.Drawing.ColorTranslator.FromHtml(StringTable.GetText381());
        private int mOuterLineWidth = 1;
        private int mShapeWidth;
        private int mTextMode = 2;
        private int mSideLength = 20;
        private int mTickSize = 5;
        private bool mTick = true;

        public ProgressIndicator()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer sends all drawing
            // through OnPaint into an off-screen buffer, and ResizeRedraw repaints the whole
            // client area on resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            base.OnPaint(pe);
            pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            pe.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            if (progressBarShape.Equals(ProgressBarShape.THERMOMETER))
            {
                drawThermometer(pe.Graphics, ClientRectangle);
            }
            else
            {
                drawRing(pe.Graphics, ClientRectangle);
            }
            // Text is drawn last so it sits on top of the shape.
            drawText(pe.Graphics, ClientRectangle);
        }

        private void drawRing(System.Drawing.Graphics g, System.Drawing.Rectangle rec)
        {

            // Example: for a 100x100 client, border 1, RingThickness 0, Radius 20 and a
            // RoundAnchor start cap, anchorWidth is 10 (integer division), the outer diameter is
            // 100-2-20 = 78, and the pen width is min(20, 39) = 20.
            float anchorWidth = 0;
            if (isLineCap1Anchor() || isLineCap2Anchor())
            {
                anchorWidth = mSideLength / 2 - 2 * mShapeWidth;
            }

            float availableWidth = rec.Width - 2 * mOuterLineWidth - 2 * anchorWidth;
            float availableHeight = rec.Height - 2 * mOuterLineWidth - 2 * anchorWidth;
            float outerDiameter = Math.Min(availableWidth, availableHeight);
            float innerDiameter = outerDiameter - 2 * mShapeWidth;
            float outerRadius = outerDiameter / 2;
            float innerRadius = innerDiameter / 2;
            float outerPenWidth = Math.Min(mSideLength, outerRadius);
            float innerPenWidth = outerPenWidth - 2 * mShapeWidth;
            float centerX = rec.Width / 2f;
            float centerY = rec.Height / 2f;
            // Value 25 of 0..100 gives 90 degrees.
            float sweepAngle = 360f * (mValue - mMinValue) / (mMaxValue - mMinValue);
            // GDI+ centers a pen on its path, so the arc rectangle is inset by half the pen width;
            // in the example, the path circle is 58 wide at (21, 21), and the 20-wide stroke
            // covers 11 to 89.
            System.Drawing.PointF p1 = new System.Drawing.PointF(centerX - outerRadius + outerPenWidth / 2, centerY - outerRadius + outerPenWidth / 2);
            System.Drawing.PointF p2 = new System.Drawing.PointF(centerX - innerRadius + innerPenWidth / 2, centerY - innerRadius + innerPenWidth / 2);
            System.Drawing.SizeF size1 = new System.Drawing.SizeF(outerDiameter - outerPenWidth, outerDiameter - outerPenWidth);
            System.Drawing.SizeF size2 = new System.Drawing.SizeF(innerDiameter - innerPenWidth, innerDiameter - innerPenWidth);
            System.Drawing.RectangleF rectangle1 = new System.Drawing.RectangleF(p1, size1);
            System.Drawing.RectangleF rectangle2 = new System.Drawing.RectangleF(p2, size2);
            System.Drawing.Pen enclosurePen = new System.Drawing.Pen(mEnclosureColor, outerPenWidth);
            enclosurePen.SetLineCap(mLineCap1, mLineCap2, System.Drawing.Drawing2D.DashCap.Round);
            System.Drawing.Pen progressPen = new System.Drawing.Pen(mProgressColor, innerPenWidth);
            progressPen.SetLineCap(mLineCap1, mLineCap2, System.Drawing.Drawing2D.DashCap.Round);
            // The enclosure is a full circle; the progress arc starts at -90 degrees, the top, and
            // GDI+ sweeps clockwise, so 90 degrees ends at the right.
            g.DrawArc(enclosurePen, rectangle1, 0, 360);
            g.DrawArc(progressPen, rectangle2, -90, sweepAngle);

            if (mTick)
            {
                // The sweep is measured clockwise from the top, using sin for x and a negated cos
                // for y because screen y grows downward, so the needle meets the arc's end: 90
                // degrees gives (centerX + innerRadius, centerY).
                float lineX = centerX + innerRadius * (float)Math.Sin(((sweepAngle / 180) * Math.PI));
                float lineY = centerY - innerRadius * (float)Math.Cos(((sweepAngle / 180) * Math.PI));
                using (System.Drawing.Pen needlePen = new System.Drawing.Pen(mProgressColor, mTickSize))
                    g.DrawLine(needlePen, centerX, centerY, lineX, lineY);
            }
            enclosurePen.Dispose();
            progressPen.Dispose();
        }

        private void drawThermometer(System.Drawing.Graphics g, System.Drawing.Rectangle rec)
        {
            int innerWidth = rec.Width - 2 * mOuterLineWidth;
            int innerHeight = rec.Height - 2 * mOuterLineWidth;
            float lineWidth = 0;
            float progressWidth = 0;
            float x1 = 0;
            float y1 = 0;
            float x2 = 0;
            float y2 = 0;
            float arcEdge = 0;
            float progress = 0;
            float roundLimit = 0;
            float sweepAngle = 0;
            float startAngle = 0;
            System.Drawing.RectangleF rectangle;
            if (IsHorizontal)
            {
                // The track pen is half the inner height wide, after integer division. Example: a
                // 200x40 client with border 1 and RingThickness 0 gives lineWidth 19.
                lineWidth = innerHeight / 2;
                progressWidth = lineWidth - 2 * mShapeWidth;
                // An anchor start cap moves the start in by the full line width, otherwise by
                // half, the overhang of a round cap; with RoundAnchor in the example, x1 = 20.
                if (isLineCap1Anchor())
                {
                    x1 = mOuterLineWidth + lineWidth;
                }
                else
                {
                    x1 = mOuterLineWidth + lineWidth / 2;
                }

                // A Flat end cap adds nothing past its end point, so the line runs to the border;
                // a Round end in the example gives x2 = 200 - 1 - 9.5 = 189.5.
                if (isLineCap2Anchor())
                {
                    x2 = rec.Width - mOuterLineWidth - lineWidth;
                }
                else if (mLineCap2 == System.Drawing.Drawing2D.LineCap.Flat)
                {
                    x2 = rec.Width - mOuterLineWidth;
                }
                else
                {
                    x2 = rec.Width - mOuterLineWidth - lineWidth / 2;
                }

                y1 = rec.Height / 2;
                y2 = y1;
                // Below roundLimit the progress line would be shorter than the start cap's circle,
                // so a circular segment is filled instead.
                roundLimit = x1 + progressWidth;
                // progress is a pixel coordinate, not a fraction: value 50 of 0..100 gives 20 +
                // 169.5 * 0.5 = 104.75.
                progress = x1 + (x2 - x1) * (mValue - mMinValue) / (mMaxValue - mMinValue);
                // The segment's chord sits at arcEdge, which moves from the circle's left edge at
                // twice the speed of progress. In the example, the circle rectangle spans 1..39
                // around (20, 20), and progress 25 gives arcEdge 11, an angle of about 61.7, start
                // 118.3 and sweep 123.4, a segment centered on the left. At x1 the sweep is 0; at
                // roundLimit it is a full circle.
                arcEdge = mOuterLineWidth + 2 * mShapeWidth + 2 * (progress - x1);
                rectangle = new System.Drawing.RectangleF(mOuterLineWidth + 2 * mShapeWidth, mOuterLineWidth + 2 * mShapeWidth, 2 * progressWidth, 2 * progressWidth);
                float angle = (float)(Math.Acos((x1 - arcEdge) / progressWidth) / Math.PI * 180);
                startAngle = 180 - angle;
                sweepAngle = 2 * angle;
            }
            else
            {
                lineWidth = innerWidth / 2;
                progressWidth = lineWidth - 2 * mShapeWidth;
                if (isLineCap1Anchor())
                {
                    y1 = rec.Height - mOuterLineWidth - lineWidth;
                }
                else
                {
                    y1 = rec.Height - mOuterLineWidth - lineWidth / 2;
                }

                if (isLineCap2Anchor())
                {
                    y2 = mOuterLineWidth + lineWidth;
                }
                else if (mLineCap2 == LineCap.Flat)
                {
                    y2 = mOuterLineWidth;
                }
                else
                {
                    y2 = mOuterLineWidth + lineWidth / 2;
                }


                x1 = rec.Width / 2;
                x2 = x1;
                roundLimit = y1 - progressWidth;
                // Vertically the bar grows upward from y1 near the bottom, so progress falls as
                // Value rises, and roundLimit lies above y1.
                progress = y1 + (y2 - y1) * (mValue - mMinValue) / (mMaxValue - mMinValue);
                // Mirrors the horizontal case: arcEdge sits at the circle's bottom when progress
                // equals y1 and at its top at roundLimit, so the segment centered on 90 degrees,
                // the bottom, grows from nothing to a full circle.
                arcEdge = y1 + progressWidth + 2 * (progress - y1);
                rectangle = new System.Drawing.RectangleF(mOuterLineWidth + 2 * mShapeWidth, y1 - progressWidth, 2 * progressWidth, 2 * progressWidth);
                float angle = (float)(Math.Acos((arcEdge - y1) / progressWidth) / Math.PI * 180);
                startAngle = 90 - angle;
                sweepAngle = 2 * angle;
            }


            System.Drawing.Pen enclosurePen = new System.Drawing.Pen(new System.Drawing.SolidBrush(mEnclosureColor), lineWidth);
            enclosurePen.SetLineCap(mLineCap1, mLineCap2, System.Drawing.Drawing2D.DashCap.Round);
            System.Drawing.Pen progressPen = new System.Drawing.Pen(new System.Drawing.SolidBrush(mProgressColor), progressWidth);
            progressPen.SetLineCap(mLineCap1, mLineCap2, System.Drawing.Drawing2D.DashCap.Round);
            g.DrawLine(enclosurePen, x1, y1, x2, y2);

            // Progress is drawn only when that coordinate is positive.
            if (progress > 0)
            {
                // Only RoundAnchor gets the segment fill; with any other start cap the progress
                // line is always drawn from the start point with its caps.
                if (mLineCap1 == LineCap.RoundAnchor)
                {
                    if ((IsHorizontal && progress < roundLimit) || (IsVertical && progress > roundLimit))
                    {
                        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddArc(rectangle, startAngle, sweepAngle);
                        // CloseFigure joins the arc ends with a straight chord, so FillPath fills
                        // a circular segment rather than a pie slice.
                        path.CloseFigure();
                        g.FillPath(new System.Drawing.SolidBrush(mProgressColor), path);
                    }
                    else
                    {
                        if (IsHorizontal)
                        {
                            g.DrawLine(progressPen, x1, y1, progress, y2);
                        }
                        else
                        {
                            g.DrawLine(progressPen, x1, y1, x2, progress);
                        }
                    }

                }
                else
                {
                    if (IsHorizontal)
                    {
                        g.DrawLine(progressPen, x1, y1, progress, y2);
                    }
                    else
                    {
                        g.DrawLine(progressPen, x1, y1, x2, progress);
                    }

                }
            }
            enclosurePen.Dispose();
            progressPen.Dispose();
        }

        private void drawText(System.Drawing.Graphics g, System.Drawing.Rectangle rec)
        {
            if (Text.Length == 0)
            {
                return;
            }

            System.Drawing.FontFamily fontFamily = Font.FontFamily;
            System.Drawing.FontStyle fontStyle = Font.Style;
            // GraphicsPath.AddString takes an em size in world units, so points are converted to
            // pixels: 9 pt at 96 dpi gives 12.
            float fontSize = g.DpiY * Font.Size / 72;
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            int outlineWidth = mTextMode;
            System.Drawing.SizeF size = g.MeasureString(Text, Font);
            // Centers with MeasureString's size, truncated to whole pixels.
            int x = (rec.Width - (int)size.Width) / 2;
            int y = (rec.Height - (int)size.Height) / 2;
            if (mTextMode == 0)
            {
                TextRenderer.DrawText(g, Text, Font, rec, ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddString(Text, fontFamily, (int)fontStyle, fontSize, new System.Drawing.Point(x, y), format);
                // The outline is stroked first in the enclosure color and then filled with
                // ForeColor, so the fill covers the inner half of the stroke and only the outer
                // half shows as a rim.
                System.Drawing.Pen strokePen = new System.Drawing.Pen(mEnclosureColor, outlineWidth);
                g.DrawPath(strokePen, path);
                System.Drawing.SolidBrush drawingBrush = new System.Drawing.SolidBrush(ForeColor);
                g.FillPath(drawingBrush, path);
                path.Dispose();
                strokePen.Dispose();
                drawingBrush.Dispose();
            }
        }

        /// <summary>
        /// THERMOMETER comes first, which makes it the default value of Shape.
        /// </summary>
        public enum ProgressBarShape
        {
            THERMOMETER, RING
        }
    }
}
