using System;
using System.Drawing;
using System.Windows.Forms;

namespace CyreRel
{
    /// <summary>
    /// The program's message dialog: a coloured header, a message and a Close button. The button
    /// always closes it; with CloseOnClick a click anywhere on the dialog closes it too.
    /// </summary>
    public partial class formError_Info : Form
    {
        public formError_Info()
        {
            InitializeComponent();
        }

        public bool CloseOnClick { get; set; }

        /// <summary>
        /// Font size of the message; a message set before it is measured again.
        /// </summary>
        public float MessageSize { set { lblMessage.Font = new Font("Arial", value, FontStyle.Bold); Message = lblMessage.Text; } }

        public string Header
        {
            set { lblHeader.Text = value; this.Refresh(); }
        }

        /// <summary>
        /// When the text is taller than the label, the dialog and label grow by the difference and
        /// the button moves down with them.
        /// </summary>
        public string Message
        {
            get { return lblMessage.Text; }
            set
            {
                lblMessage.Text = value;
                Size size = TextRenderer.MeasureText(value ?? "", lblMessage.Font, new Size(lblMessage.Width, 0), TextFormatFlags.WordBreak);
                if (lblMessage.Height < size.Height)
                {
                    int addH = size.Height - lblMessage.Height;
                    this.Height += addH;
                    lblMessage.Height = size.Height;
                    btnClose.Location = new Point(btnClose.Location.X, btnClose.Location.Y + addH);
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Width of the message area; the button stays centred below it.
        /// </summary>
        public int InnerWidth
        {
            set
            {
                lblMessage.Width = value - 2 * lblMessage.Left;
                btnClose.Left = (value - btnClose.Width) / 2;
                this.Refresh();
            }
        }

        public void TextAlign(ContentAlignment align)
        {
            lblMessage.TextAlign = align;
        }

        /// <summary>
        /// Moves the message label to 10 px from the left edge; its Y position stays.
        /// </summary>
        public void TextFromRight()
        {
            Point l = this.lblMessage.Location; l.X = 10;
            this.lblMessage.Location = l;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void dialog_Click(object sender, EventArgs e)
        {
            if (CloseOnClick)
            {
                this.Close();
            }
        }
    }
}
