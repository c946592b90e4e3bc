/*
 * A frameless window: the constructor drops the system frame, a left-button press anywhere drags
 * it, and the close button only raises CloseClick, leaving closing to subscribers.
 */
using System.Windows;
using System.Windows.Input;

namespace NorteZo.Mxs.Themes
{
    /// <summary>
    /// 无系统边框的窗口：按住左键拖动，关闭按钮引发 CloseClick。
    /// </summary>
    public class ExWindow : Window
    {
        public event RoutedEventHandler CloseClick;

        public ExWindow()
        {
            WindowStyle = WindowStyle.None;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is down, which holds inside this handler.
            DragMove();
        }

        /// <summary>
        /// The close button's Click handler.
        /// </summary>
        protected void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseClick?.Invoke(this, e);
        }
    }
}
