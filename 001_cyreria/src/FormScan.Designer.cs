using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO.Compression;
using System.Media;
using System.Net.NetworkInformation;
using System.Timers;
using System.Linq;
using log4net;
using CyreRel;
using ScansTable;
using HtmlAgilityPack;

namespace cyreria
{
    partial class formscan
    {
        private void button6_Click(object sender, EventArgs e)
        {
            int gain;
            int temp = int.Parse(tbGreen.Text);
            temp -= 1;
            tbGreen.Text = temp.ToString();
            Camera.Gain.Hardware.Scaled.GetGreen(out gain);
            Camera.Gain.Hardware.Scaled.SetGreen(gain - 2);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            int gain;
            int temp = int.Parse(tbRed.Text);
            temp += 1;
            tbRed.Text = temp.ToString();
            Camera.Gain.Hardware.Scaled.GetRed(out gain);
            Camera.Gain.Hardware.Scaled.SetRed(gain + 2);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            int gain;
            int temp = int.Parse(tbRed.Text);
            temp -= 1;
            tbRed.Text = temp.ToString();
            Camera.Gain.Hardware.Scaled.GetRed(out gain);
            Camera.Gain.Hardware.Scaled.SetRed(gain - 2);
        }

        private void button10_Click(object sender, EventArgs e)
        {
            int saturationR, saturationB;
            int temp = int.Parse(tbSaturation.Text);
            temp += 1;
            tbSaturation.Text = temp.ToString();
            Camera.Saturation.Get(out saturationR, out saturationB);
            Camera.Saturation.Set(saturationR + 10, saturationB + 10);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            int saturationR, saturationB;
            int temp = int.Parse(tbSaturation.Text);
            temp -= 1;
            tbSaturation.Text = temp.ToString();
            Camera.Saturation.Get(out saturationR, out saturationB);
            Camera.Saturation.Set(saturationR - 10, saturationB - 10);
        }

        private void button9_Click(object sender, EventArgs e)
        {
            LoadSettings(selectedLightSettings);
            Utils.LogInfo("formscan/ResetingCameraSettings: SettingsFilePath=" + selectedLightSettings);
            tbSaturation.Text = "0";
            tbBlue.Text = "0";
            tbRed.Text = "0";
            tbGreen.Text = "0";
            tbBrightness.Text = "0";
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Globals.scanRes.Last().Item = "Diamond";
            label35.Text = Globals.scanRes.Last().Item + " :";
            groupBox3.Text = " 1. Select Diamond Type";
            Globals.scanRes.Last().Stype = "White";
            System.Resources.ResourceManager locatedResources = cyreria.Properties.Resources.ResourceManager;
            System.Drawing.Bitmap DImage = (System.Drawing.Bitmap)locatedResources.GetObject("White_ON_64X48");
            System.Drawing.Bitmap RImage = (System.Drawing.Bitmap)locatedResources.GetObject("Yellow_ON_64X48");
            System.Drawing.Bitmap XImage = (System.Drawing.Bitmap)locatedResources.GetObject("Pink_ON_64X48");
            System.Drawing.Bitmap XwithBordersImage = (System.Drawing.Bitmap)locatedResources.GetObject("Blue_ON_64X48");
            NewradioButton1.Image = DImage; NewradioButton1.Text = "White";
            NewradioButton2.Image = RImage; NewradioButton2.Text = "Yellow";
            NewradioButton3.Image = XImage; NewradioButton3.Text = "Pink";
            NewradioButton4.Image = XwithBordersImage; NewradioButton4.Text = "Blue";

            NewradioButton4.Visible = true;
            NewradioButton5.Visible = false;
            NewradioButton6.Visible = false;
            radioButton1.Enabled = true;
            radioButton3.Enabled = true;
            NewradioButton1.PerformClick();
            changePicture();
            panel9.Visible = false;

        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            Globals.scanRes.Last().Item = "Gem Stone";
            label35.Text = Globals.scanRes.Last().Item + " :";
            groupBox3.Text = " 1. Select Gem Stone Type";
            Globals.scanRes.Last().Stype = "Emerald";
            System.Resources.ResourceManager locatedResources = cyreria.Properties.Resources.ResourceManager;
            System.Drawing.Bitmap DImage = (System.Drawing.Bitmap)locatedResources.GetObject("Emerald_ON_64X48");
            System.Drawing.Bitmap RImage = (System.Drawing.Bitmap)locatedResources.GetObject("Ruby_ON_64X48");
            System.Drawing.Bitmap XImage = (System.Drawing.Bitmap)locatedResources.GetObject("Sapphire_ON_64X48");
            NewradioButton1.Image = DImage; NewradioButton1.Text = "Emerald";
            NewradioButton2.Image = RImage; NewradioButton2.Text = "Ruby";
            NewradioButton3.Image = XImage; NewradioButton3.Text = "Sapphire";
            NewradioButton4.Visible = false;
            NewradioButton5.Visible = false;
            NewradioButton6.Visible = false;
            radioButton1.Enabled = true;
            radioButton3.Enabled = true;

            radioButton2.PerformClick();
            pictureBox5.Image = DImage;

            NewradioButton1.PerformClick();
            changePicture();
            panel9.Visible = false;

        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            Globals.scanRes.Last().Item = "Rough";
            label35.Text = Globals.scanRes.Last().Item + " :";
            groupBox3.Text = " 1. Select Rough Type";
            Globals.scanRes.Last().Stype = "White";
            System.Resources.ResourceManager locatedResources = cyreria.Properties.Resources.ResourceManager;
            System.Drawing.Bitmap DImage = (System.Drawing.Bitmap)locatedResources.GetObject("Rough_White_ON_64X48");
            System.Drawing.Bitmap RImage = (System.Drawing.Bitmap)locatedResources.GetObject("Rough_Yellow_ON_64X48");
            System.Drawing.Bitmap XImage = (System.Drawing.Bitmap)locatedResources.GetObject("Rough_Pink_ON_64X48");
            System.Drawing.Bitmap XwithBordersImage = (System.Drawing.Bitmap)locatedResources.GetObject("Rough_Blue_ON_64X48");
            NewradioButton1.Image = DImage; NewradioButton1.Text = "White";
            NewradioButton2.Image = RImage; NewradioButton2.Text = "Yellow";
            NewradioButton3.Image = XImage; NewradioButton3.Text = "Pink";
            NewradioButton4.Image = XwithBordersImage; NewradioButton4.Text = "Blue";

            NewradioButton4.Visible = true;
            NewradioButton5.Visible = false;
            NewradioButton6.Visible = false;
            radioButton1.Enabled = true;
            radioButton3.Enabled = true;

            pictureBox5.Image = DImage;

            NewradioButton1.PerformClick();
            changePicture();
            panel9.Visible = false;

        }
        private void pictureBox4_Click_1(object sender, EventArgs e)
        {
            Globals.scanRes.Last().Item = "Jewelry";
            label35.Text = Globals.scanRes.Last().Item + " :";
            groupBox3.Text = " 1. Select Jewelry Type";
            Globals.scanRes.Last().Stype = "Ring";
            System.Resources.ResourceManager locatedResources = cyreria.Properties.Resources.ResourceManager;
            System.Drawing.Bitmap DImage = (System.Drawing.Bitmap)locatedResources.GetObject("Ring_ON");
            System.Drawing.Bitmap RImage = (System.Drawing.Bitmap)locatedResources.GetObject("Earring_ON");
            System.Drawing.Bitmap XImage = (System.Drawing.Bitmap)locatedResources.GetObject("Bracelet_ON");
            System.Drawing.Bitmap XwithBordersImage = (System.Drawing.Bitmap)locatedResources.GetObject("Necklace_ON");
            System.Drawing.Bitmap WatchImage = (System.Drawing.Bitmap)locatedResources.GetObject("Watch_ON");
            System.Drawing.Bitmap AccessoryImage = (System.Drawing.Bitmap)locatedResources.GetObject("Accessory_ON");
            NewradioButton1.Image = DImage; NewradioButton1.Text = "Ring";
            NewradioButton2.Image = RImage; NewradioButton2.Text = "Earring";
            NewradioButton3.Image = XImage; NewradioButton3.Text = "Bracelet";
            NewradioButton4.Image = XwithBordersImage; NewradioButton4.Text = "Necklace";
            NewradioButton5.Image = WatchImage; NewradioButton5.Text = "Watch";
            NewradioButton6.Image = AccessoryImage; NewradioButton6.Text = "Accessory";
            NewradioButton4.Visible = true;
            NewradioButton5.Visible = true;
            NewradioButton6.Visible = true;
            radioButton1.Enabled = true;
            radioButton3.Enabled = true;
            pictureBox5.Image = DImage;
            NewradioButton1.PerformClick();
            panel9.Visible = false;
        }

        private void button13_Click(object sender, EventArgs e)
        {
            panel9.Visible = true;
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            Globals.scanRes.Last().SBackground = "Black";
            changePicture();
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            Globals.scanRes.Last().SBackground = "Gray";
            changePicture();
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            Globals.scanRes.Last().SBackground = "White";
            changePicture();
        }

        private void NewradioButton1_Click(object sender, EventArgs e)
        {
            Globals.scanRes.Last().Stype = ((RadioButton)sender).Text;
            changePicture();
        }

        private void changePicture()
        {
            if (string.IsNullOrEmpty(Globals.scanRes.Last().SBackground))
            {
                Globals.scanRes.Last().SBackground = "White";
            }

            string picName = "";
            System.Resources.ResourceManager locatedResources = cyreria.Properties.Resources.ResourceManager;
            switch (Globals.scanRes.Last().Item)
            {
                case "Jewelry":
                    picName = Globals.scanRes.Last().Stype + "_" + Globals.scanRes.Last().SBackground;
                    break;
                case "Rough":
                    picName = "Rough_" + Globals.scanRes.Last().Stype + "_" + Globals.scanRes.Last().SBackground;
                    break;
                case "Gem Stone":
                    picName = Globals.scanRes.Last().SBackground.ToLower() + "_gemstone_" +
                    Globals.scanRes.Last().Stype.ToLower();

                    break;
                case "Diamond":
                default:
                    if (Globals.scanRes.Last().Stype == "White")
                    {
                        picName = Globals.scanRes.Last().SBackground.ToLower() + "_white_" +
                           Globals.scanRes.Last().Stype.ToLower();
                    }
                    else
                    {
                        try
                        {
                            picName = Globals.scanRes.Last().SBackground.ToLower() + "_fancy_" +
                            Globals.scanRes.Last().Stype.ToLower();
                        }
                        catch { }
                    }
                    break;
            }
            pictureBox5.Image = (System.Drawing.Bitmap)locatedResources.GetObject(picName);
            Color_label.Text = Globals.scanRes.Last().SBackground;
            Type_label.Text = Globals.scanRes.Last().Stype;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
