/*
 * Wraps MessageBox.Show so that callers pass a locale ID and get RtlReading text for right-to-left
 * languages, as decided by Util.Utility.isLayoutRightToLeftEnv. Overloads with fewer arguments
 * fill in the rest: an empty caption, an OK button, no icon and Button1 as default. Each one ends
 * in MessageBox.Show and returns its DialogResult unchanged.
 */
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.UI
{
    public class TorvidexMessageBox
    {
        /// <summary>
        /// メッセージボックスの表示。OKボタンのみ
        /// </summary>

        public static DialogResult Show(string text, int lcid)
        {
            // 0 is MessageBoxOptions with no flags set, so left-to-right locales get the standard
            // box.
            MessageBoxOptions options = (Util.Utility.isLayoutRightToLeftEnv(lcid))?
                MessageBoxOptions.RtlReading : 0;
            // The caption is string.Empty, so the box has no title text.
            return MessageBox.Show(text, string.Empty, MessageBoxButtons.OK,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// メッセージボックスの表示。OKボタンのみ
        /// </summary>
        public static DialogResult Show(string text, string caption, int lcid)
        {
            MessageBoxOptions options = (Util.Utility.isLayoutRightToLeftEnv(lcid)) ?
                MessageBoxOptions.RtlReading : 0;
            return MessageBox.Show(text, caption, MessageBoxButtons.OK,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// メッセージボックスの表示。表示ボタン指定
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, int lcid)
        {
            MessageBoxOptions options = (Util.Utility.isLayoutRightToLeftEnv(lcid)) ?
                MessageBoxOptions.RtlReading : 0;
            // The default button is Button1 whatever set of buttons is requested, as in every
            // overload without a defaultButton argument.
            return MessageBox.Show(text, caption, buttons,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// メッセージボックスの表示。表示ボタン、ICON指定
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, 
            MessageBoxIcon icon, int lcid)
        {
            MessageBoxOptions options = (Util.Utility.isLayoutRightToLeftEnv(lcid)) ?
                MessageBoxOptions.RtlReading : 0;
            return MessageBox.Show(text, caption, buttons,
                icon, MessageBoxDefaultButton.Button1, options);
        }


        /// <summary>
        /// メッセージボックスの表示。
        /// 表示ボタン、ICON、デフォルトボタン指定
        /// </summary>
        public static DialogResult Show(string text,  string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, int lcid)
        {
           MessageBoxOptions options = (Util.Utility.isLayoutRightToLeftEnv(lcid)) ?
                MessageBoxOptions.RtlReading : 0;
            return MessageBox.Show(text, caption, buttons,
                icon, defaultButton, options);
        }

        /// <summary>
        /// メッセージボックスの表示。
        /// 表示ボタン、ICON、デフォルトボタン、MessageBoxOption指定
        /// LocaleIDがR2Lならメッセージボックスの全表示要素をR2Lレイアウトで生成する
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
            MessageBoxOptions options, int lcid)
        {

            // Unlike the other overloads, the caller's options are kept and RtlReading is only
            // added. It is never removed for a left-to-right lcid, and the OR changes nothing if
            // the flag is already set.
            if(Util.Utility.isLayoutRightToLeftEnv(lcid))
            {
                options |= MessageBoxOptions.RtlReading;
            }
            return MessageBox.Show(text, caption, buttons,
                icon, defaultButton, options);
        }
    }
}
