// Stand-in for Telerik UI for WinForms (Telerik.WinControls): the forms, group box, button and
// message box that the program uses, built on System.Windows.Forms. Written from the program's
// calls only.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum RadMessageIcon
    {
        None,
        Info,
        Question,
        Exclamation,
        Error
    }

    /// <summary>
    /// Shows a modal message box with the given text, caption, buttons and icon and returns the
    /// button pressed.
    /// </summary>
    public static class RadMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(null, text, caption, buttons, RadMessageIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon)
        {
            MessageBoxIcon boxIcon = MessageBoxIcon.None;
            switch (icon)
            {
                case RadMessageIcon.Info: boxIcon = MessageBoxIcon.Information; break;
                case RadMessageIcon.Question: boxIcon = MessageBoxIcon.Question; break;
                case RadMessageIcon.Exclamation: boxIcon = MessageBoxIcon.Exclamation; break;
                case RadMessageIcon.Error: boxIcon = MessageBoxIcon.Error; break;
            }
            return owner == null ? MessageBox.Show(text, caption, buttons, boxIcon) : MessageBox.Show(owner, text, caption, buttons, boxIcon);
        }
    }

    /// <summary>
    /// The root element of a control: the padding and shape settings the designer writes.
    /// </summary>
    public class RootRadElement
    {
        public bool ApplyShapeToControl { get; set; }
        public Padding Padding { get; set; }
    }
}

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        private readonly RootRadElement rootElement = new RootRadElement();

        public RootRadElement RootElement
        {
            get { return rootElement; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A group box whose HeaderText is its caption.
    /// </summary>
    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        private readonly RootRadElement rootElement = new RootRadElement();

        public string HeaderText
        {
            get { return Text; }
            set { Text = value; }
        }

        public int FooterImageIndex { get; set; }
        public string FooterImageKey { get; set; }
        public int HeaderImageIndex { get; set; }
        public string HeaderImageKey { get; set; }
        public Padding HeaderMargin { get; set; }

        public RootRadElement RootElement
        {
            get { return rootElement; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
