/*
 * Numeric entry box: a text box named number plus up and down buttons, with its bounds, step,
 * integer mode and decimal places held as dependency properties. Keystrokes are filtered in
 * tb_PreviewTextInput before they reach the text. number_TextChanged then clamps the parsed text
 * to MinValue..MaxValue and truncates extra decimals by writing Value back. Value is read from the
 * text itself, so the buttons step from what is shown, and writing Value rewrites the text, which
 * re-enters number_TextChanged.
 */
using NorteZo.Mxs.Common;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorteZo.Mxs.Themes
{
    /// <summary>
    /// WFnumbox.xaml 的交互逻辑
    /// </summary>
    public partial class WFnumbox : UserControl
    {
        /// <summary>
        /// Defaults give a 0 to 100 range, a step of 1 and one decimal place, with decimals
        /// allowed.
        /// </summary>
        private const double DefaultMinValue = 0;
        private const double DefaultValue = 0;
        private const double DefaultMaxValue = 100;
        private const double DefaultChange = 1;
        private const bool DefaultIsInt = false;
        private const int DefaultDecimalPlaces = 1;

        /// <summary>
        /// All six registrations share OnValueChanged as their change callback.
        /// </summary>
        public static DependencyProperty IsIntProperty = DependencyProperty.Register("IsInt", typeof(bool), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultIsInt, OnValueChanged));

        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultValue, OnValueChanged));

        public static DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultMaxValue, OnValueChanged));

        public static DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultMinValue, OnValueChanged));

        public static DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultChange, OnValueChanged));

        public static DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(WFnumbox), new FrameworkPropertyMetadata(DefaultDecimalPlaces, OnValueChanged));

        public WFnumbox()
        {
            InitializeComponent();
        }

        public bool IsInt
        {
            get { return (bool)GetValue(IsIntProperty); }
            set { SetValue(IsIntProperty, value); }
        }

        /// <summary>
        /// The getter reads the displayed text, or the stored property when the text is not a
        /// number. The setter writes both, the text always with a point.
        /// </summary>
        public double Value
        {
            get
            {
                if (IsInt == false)
                {
                    // Text such as an empty box or a lone "-" does not parse, so the last stored
                    // property value is returned instead; in integer mode "2.5" also falls back.
                    return double.TryParse(number.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : (double)GetValue(ValueProperty);
                }
                else return int.TryParse(number.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intResult) ? intResult : (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
                number.Text = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Writes the new value back through the matching CLR wrapper. Only for Value does this do
        /// more than store it again: the wrapper also copies the number into the text box, so
        /// values set by code or binding are shown and then checked by number_TextChanged.
        /// </summary>
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var numbox = (WFnumbox)sender;

            if (e.Property == ValueProperty)
            {
                numbox.Value = (double)e.NewValue;
                return;
            }
            if (e.Property == MaxValueProperty)
            {
                numbox.MaxValue = (double)e.NewValue;
                return;
            }
            if (e.Property == MinValueProperty)
            {
                numbox.MinValue = (double)e.NewValue;
                return;
            }
            if (e.Property == IncrementProperty)
            {
                numbox.Increment = (double)e.NewValue;
                return;
            }
            if (e.Property == IsIntProperty)
            {
                numbox.IsInt = (bool)e.NewValue;
                return;
            }
            if (e.Property == DecimalPlacesProperty)
            {
                numbox.DecimalPlaces = (int)e.NewValue;
                return;
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {//数字和.和-，允许输入负数和零，最多只允许一个.，限制只能在数字和负号开头之后
            // Builds a negated character class of what may be typed: digits, plus the point unless
            // IsInt, plus the minus only when MinValue is negative (a null piece adds nothing to
            // the string). With IsInt true and MinValue 0 the pattern is [^0-9]+, so "." and "-"
            // are blocked.
            var regex = new Regex("[^0-9" + (IsInt ? null : "\\.") + (MinValue < 0 ? "-" : null) + "]+", RegexOptions.IgnoreCase);//若不为int则允许输出小数点
            e.Handled = regex.IsMatch(e.Text);

            var oldText = number.Text;

            //输入负号
            if (e.Text == "-")
            {//只允许光标在最前面
                // A first minus is placed at the front by moving the caret to 0 before the
                // character is inserted.
                if (!oldText.Contains("-"))
                {//输入第一个负号
                    number.SelectionStart = 0;
                }
                else
                {
                    // A second minus acts as a sign toggle: "-5" plus "-" gives "5", the caret
                    // goes to the end and the keystroke is swallowed.
                    number.Text = oldText.Replace("-", "");
                    number.SelectionStart = number.Text.Length;
                    e.Handled = true;
                }
            }

            //输入小数点
            if (e.Text == ".")
            {
                // Typing an allowed "." at the front inserts a leading zero and moves the caret past
                // it, so text "5" becomes "0.5". A point in front of the minus sign is dropped.
                if (!e.Handled && !oldText.Contains(".") && number.SelectionStart == 0 && !oldText.StartsWith("-"))
                {//没有小数点，光标在最前端时，补全小数点前面的0
                    var newText = number.Text;
                    int indexIn = number.SelectionStart;
                    newText = newText.Insert(indexIn, "0");
                    number.Text = newText;
                    number.SelectionStart = indexIn + 1;
                    number.Focus();
                }

                // Blocks a second point, and a point typed at the front of a negative number.
                if (oldText.Contains(".") || number.SelectionStart == 0 && oldText.StartsWith("-"))
                {//最多只允许一个小数点 
                    e.Handled = true;
                }
            }
        }

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {//触摸输入时自动关闭系统快捷键
            // Each mouse press on the box calls ScriptHelper.DisableAccelerators.
            ScriptHelper.DisableAccelerators();
        }

        private void number_TextChanged(object sender, TextChangedEventArgs e)
        {//限制数值范围
            double result;
            // Text that does not parse, such as an empty box or a lone "-", is left alone so the
            // user can keep typing.
            if (double.TryParse(number.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                if (double.Parse(number.Text, CultureInfo.InvariantCulture) > MaxValue)
                {
                    // Writing Value replaces the text and raises TextChanged again, now in range;
                    // with MaxValue 100, typing "150" leaves "100" and the caret at the end.
                    Value = MaxValue;
                    number.SelectionStart = number.Text.Length;
                }
                else if (double.Parse(number.Text, CultureInfo.InvariantCulture) < MinValue)
                {
                    Value = MinValue;
                    number.SelectionStart = number.Text.Length;
                }

                //限制小数部分长度
                if (number.Text.Contains(".") && number.Text.Length - (number.Text.IndexOf('.') + 1) > DecimalPlaces)
                {
                    // power becomes 10 to the DecimalPlaces; for 1 it is 10, so 2.37 * 10 = 23.7
                    // truncates to 23 and 23 / 10 gives 2.3. DecimalPlaces 0 gives power 1,
                    // dropping the fraction.
                    int power = 1;
                    for (int i = 0; i < DecimalPlaces; i++)
                    {
                        power *= 10;
                    }
                    //采用截断法取小数点
                    double cutNum = Math.Truncate(double.Parse(number.Text, CultureInfo.InvariantCulture) * power) / power;
                    Value = cutNum;
                    number.SelectionStart = number.Text.Length;
                }

            }
        }


        #region 获取鼠标屏幕位置
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out Win32.POINT pt);

        /// <summary>
        /// Returns the mouse position in screen coordinates as filled by GetCursorPos.
        /// </summary>
        private Win32.POINT GetDeskPos()
        {
            Win32.POINT pt = new Win32.POINT(0, 0);
            GetCursorPos(out pt);
            return pt;
        }
        #endregion

        private void UPbtn_Click(object sender, RoutedEventArgs e)
        {
            // Steps from the value parsed from the text; a result past a bound is pulled back by
            // number_TextChanged, so 99.5 plus 1 with MaxValue 100 ends at 100.
            Value += Increment;
        }

        private void DOWNbtn_Click(object sender, RoutedEventArgs e)
        {
            Value -= Increment;
        }

    }

}
