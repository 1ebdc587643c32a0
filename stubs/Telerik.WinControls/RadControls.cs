// Stand-in for Telerik UI for WinForms (Telerik.WinControls): the forms, group box, button and
// message box that the program uses, built on System.Windows.Forms. Written from the program's
// calls only.
using System;
using System.ComponentModel;
using System.Drawing;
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
            using (RadMessageBoxForm form = new RadMessageBoxForm(text, caption, buttons, icon))
            {
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }
    }

    /// <summary>
    /// The message box window: icon (its kind in the picture box's Tag), text and one button per
    /// answer.
    /// </summary>
    public class RadMessageBoxForm : Form
    {
        public RadMessageBoxForm(string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.AutoSize = true;
            layout.ColumnCount = 2;
            layout.Padding = new Padding(10);
            Controls.Add(layout);

            PictureBox picture = new PictureBox();
            picture.Tag = icon;
            picture.Size = new Size(32, 32);
            Icon systemIcon = icon == RadMessageIcon.Info ? SystemIcons.Information
                : icon == RadMessageIcon.Question ? SystemIcons.Question
                : icon == RadMessageIcon.Exclamation ? SystemIcons.Exclamation
                : icon == RadMessageIcon.Error ? SystemIcons.Error : null;
            picture.Image = systemIcon == null ? null : systemIcon.ToBitmap();
            picture.Visible = systemIcon != null;
            layout.Controls.Add(picture, 0, 0);

            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.MaximumSize = new Size(500, 0);
            label.Margin = new Padding(6, 8, 6, 12);
            layout.Controls.Add(label, 1, 0);

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.AutoSize = true;
            buttonPanel.Anchor = AnchorStyles.Right;
            layout.Controls.Add(buttonPanel, 1, 1);
            DialogResult[] results = buttons == MessageBoxButtons.OK ? new[] { DialogResult.OK }
                : buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                : buttons == MessageBoxButtons.RetryCancel ? new[] { DialogResult.Retry, DialogResult.Cancel }
                : new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
            foreach (DialogResult result in results)
            {
                Button button = new Button();
                button.Text = result.ToString();
                button.DialogResult = result;
                buttonPanel.Controls.Add(button);
            }
            AcceptButton = (IButtonControl)buttonPanel.Controls[0];
            CancelButton = (IButtonControl)buttonPanel.Controls[buttonPanel.Controls.Count - 1];
        }
    }

    /// <summary>
    /// The root element of a control: the padding and shape settings the designer writes.
    /// </summary>
    public class RootRadElement
    {
        /// <summary>
        /// Both settings are only stored and nothing reads them. In Telerik, ApplyShapeToControl
        /// gives the control the root element's shape.
        /// </summary>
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

        /// <summary>
        /// The header and footer image settings and HeaderMargin are only stored, so no image is
        /// drawn and the caption sits where a plain GroupBox puts it. Telerik's group box shows
        /// these images.
        /// </summary>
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
