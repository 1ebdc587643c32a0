/*
 * Shows the application's standard Telerik message boxes: a save-changes question, a delete
 * confirmation, and error boxes for failed deletes, saves and queries. Every caption and text
 * comes from translations looked up under the MessageProvider type. When an exception is given,
 * its text comes from an optional static hook if one is set, and otherwise from
 * Translation.GetErrorMessage. The shorter overloads pass null or an empty string on to the
 * fullest overload.
 */
namespace LorvoNia.Helpers
{
    using System;
    using System.Windows.Forms;
    using Telerik.WinControls;

    public sealed class MessageProvider
    {
        /// <summary>
        /// Shared across the whole process; once set, it replaces the translated exception text in
        /// every error box until it is set back to null.
        /// </summary>
        private static CreateExceptionStringHandler createMessageMethod;

        private MessageProvider()
        {
        }

        static MessageProvider()
        {
            createMessageMethod = null;
        }

        /// <summary>
        /// The handler is called through DynamicInvoke with the exception as its only argument, and
        /// the result is cast to string, so the handler has to return a string or null.
        /// </summary>
        public static CreateExceptionStringHandler CreateMessageMethod
        {
            get
            {
                return createMessageMethod;
            }
            set
            {
                createMessageMethod = value;
            }
        }

        /// <summary>
        /// The result is Yes, No or Cancel, so callers have to handle all three.
        /// </summary>
        public static DialogResult AskSaveChanges(IWin32Window owner)
        {
            return RadMessageBox.Show(owner, GetText("QUE_SAVECHANGES"), GetText("TXT_SAVE"), MessageBoxButtons.YesNoCancel, RadMessageIcon.Exclamation);
        }

        public static DialogResult ShowMessageBoxDelete(IWin32Window owner)
        {
            return ShowMessageBoxDelete(owner, false);
        }

        public static DialogResult ShowMessageBoxDelete(IWin32Window owner, bool plural)
        {
            // plural picks the text for several items instead of the one for a single item.
            return RadMessageBox.Show(owner, plural ? GetText("MSG_DELETE_ITEMS") : GetText("MSG_DELETE"), GetText("TXT_DELETE"), MessageBoxButtons.YesNo, RadMessageIcon.Question);
        }

        public static void ShowMessageBoxDeleteError(IWin32Window owner)
        {
            ShowMessageBoxDeleteError(owner, null, string.Empty);
        }

        public static void ShowMessageBoxDeleteError(IWin32Window owner, Exception ex)
        {
            ShowMessageBoxDeleteError(owner, ex, string.Empty);
        }

        public static void ShowMessageBoxDeleteError(IWin32Window owner, string message)
        {
            ShowMessageBoxDeleteError(owner, null, message);
        }

        public static void ShowMessageBoxDeleteError(IWin32Window owner, Exception ex, string message)
        {
            if (ex == null)
            {
                // Without an exception, the box shows the delete error text, a blank line and the
                // message. The parameterless overload passes an empty message, which leaves only
                // the error text.
                RadMessageBox.Show(owner, GetText("ERR_DELETE") + Environment.NewLine + Environment.NewLine + message, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
            }
            else
            {
                // The translated text is always computed and is then replaced when the hook is
                // set.
                string errorMessage = Translation.GetErrorMessage(ex);
                if (createMessageMethod != null)
                {
                    errorMessage = (string)createMessageMethod.DynamicInvoke(new object[] { ex });
                }
                if (!string.IsNullOrEmpty(message))
                {
                    // With both a message and an exception, the layout is the error text, a blank
                    // line, the message, and the exception text on the following line. For
                    // example: the delete error, a blank line, "Order 12", then "Record in use".
                    RadMessageBox.Show(owner, GetText("ERR_DELETE") + Environment.NewLine + Environment.NewLine + message + Environment.NewLine + errorMessage, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
                }
                else
                {
                    RadMessageBox.Show(owner, GetText("ERR_DELETE") + Environment.NewLine + Environment.NewLine + errorMessage, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
                }
            }
        }

        public static void ShowMessageBoxSaveError(IWin32Window owner)
        {
            ShowMessageBoxSaveError(owner, null, string.Empty);
        }

        public static void ShowMessageBoxSaveError(IWin32Window owner, Exception ex)
        {
            ShowMessageBoxSaveError(owner, ex, string.Empty);
        }

        public static void ShowMessageBoxSaveError(IWin32Window owner, string message)
        {
            ShowMessageBoxSaveError(owner, null, message);
        }

        /// <summary>
        /// Same layout and hook handling as the delete error box, but with the save error text.
        /// </summary>
        public static void ShowMessageBoxSaveError(IWin32Window owner, Exception ex, string message)
        {
            if (ex == null)
            {
                RadMessageBox.Show(owner, GetText("ERR_SAVE") + Environment.NewLine + Environment.NewLine + message, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
            }
            else
            {
                string errorMessage = Translation.GetErrorMessage(ex);
                if (createMessageMethod != null)
                {
                    errorMessage = (string)createMessageMethod.DynamicInvoke(new object[] { ex });
                }
                if (!string.IsNullOrEmpty(message))
                {
                    RadMessageBox.Show(owner, GetText("ERR_SAVE") + Environment.NewLine + Environment.NewLine + message + Environment.NewLine + errorMessage, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
                }
                else
                {
                    RadMessageBox.Show(owner, GetText("ERR_SAVE") + Environment.NewLine + Environment.NewLine + errorMessage, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
                }
            }
        }

        public static void ShowMessageBoxQueryError(IWin32Window owner)
        {
            ShowMessageBoxQueryError(owner, null);
        }

        /// <summary>
        /// Query errors take no extra message: the box shows the query error text, followed by a
        /// blank line and the exception text when an exception is given.
        /// </summary>
        public static void ShowMessageBoxQueryError(IWin32Window owner, Exception ex)
        {
            if (ex == null)
            {
                RadMessageBox.Show(owner, GetText("ERR_QUERY"), GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
            }
            else
            {
                string errorMessage = Translation.GetErrorMessage(ex);
                if (createMessageMethod != null)
                {
                    errorMessage = (string)createMessageMethod.DynamicInvoke(new object[] { ex });
                }
                RadMessageBox.Show(owner, GetText("ERR_QUERY") + Environment.NewLine + Environment.NewLine + errorMessage, GetText("Error"), MessageBoxButtons.OK, RadMessageIcon.Error);
            }
        }

        private static string GetText(string key)
        {
            // Every key, including the "Error" caption, is looked up under this type, so the
            // translations have to exist for MessageProvider.
            return Translation.Get(typeof(MessageProvider), key);
        }
    }
}
