/*
 * Sets up and runs the scan screen's camera step: it picks a camera settings INI path from the
 * latest record in Globals.scanRes, checks that the file exists, turns the light on and moves the
 * form from ScanState.Init to ScanState.Start. The scan options panel restores radio-button
 * choices from the last scan and from Globals.settings, and each choice updates colorFamily or
 * backgroundType, the stored settings and a preview image. A crop rectangle is drawn as four
 * one-pixel controls over DisplayWindow and kept near a 4:3 aspect. Buttons grow, shrink or move
 * it, and its size is reported scaled to the camera image resolution. Showing the form reloads the
 * last scan, hiding it releases the camera, and a set of buttons nudges exposure and colour gain
 * by small steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using uEye;
using uEye.Defines;
using CyreRel;
using cyreria.Properties;
using Simplexcel;
using Microsoft.Win32;
using log4net;
using ScansTable;
using System.Runtime;
using System.Web;





namespace cyreria
{
    public partial class formscan : Form
    {

        /// <summary>
        /// Saves user settings first, then resolves selectedLightSettings from the last
        /// Globals.scanRes entry through nested switches on Item, Stype and SBackground. Last()
        /// throws if scanRes is empty, so at least one scan record must exist.
        /// selectedLightSettings is a field, so when no case matches it keeps whatever path it held
        /// before and the existence check below tests that older value.
        /// </summary>
        private void OpenCamera_Click(object sender, EventArgs e)
        {
            Utils.WriteUserSettings();

            // Item selects the family of settings files; every branch builds the path as
            // local_path plus "\settings\" plus one Globals file-name constant.
            switch (Globals.scanRes.Last().Item)
            {

                // For diamonds a White Stype uses the WHITE_STONE_* files and Yellow, Pink or Blue
                // use the matching FANCY_STONE_* files, each split three ways by background.
                case "Diamond":

                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "White":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Yellow":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Pink":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Blue":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_BLACK_BACKGROUND;

                                    break;
                            }
                            break;

                    }
                    break;
                // Jewelry ignores Stype and reuses the white-stone files, chosen only by
                // background.
                case "Jewelry":
                    switch (Globals.scanRes.Last().SBackground)
                    {
                        case "White":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_WHITE_BACKGROUND;
                            break;
                        case "Gray":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_GRAY_BACKGROUND;
                            break;
                        case "Black":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_BLACK_BACKGROUND;
                            break;
                    }

                    break;
                // Rough uses exactly the same Stype and background mapping as Diamond.
                case "Rough":
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "White":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Yellow":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Pink":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_BLACK_BACKGROUND;
                                    break;
                            }
                            break;
                        case "Blue":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_BLACK_BACKGROUND;

                                    break;
                            }
                            break;

                    }

                    break;
                // Gem stones ignore SBackground: Ruby, Emerald and Sapphire each map to their
                // single white-background gem file.
                case "Gem Stone":
                    switch (Globals.scanRes.Last().Stype)
                    {

                        case "Ruby":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_RED_WHITE_BACKGROUND;
                            break;
                        case "Emerald":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_GREEN_WHITE_BACKGROUND;
                            break;
                        case "Sapphire":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_BLUE_WHITE_BACKGROUND;
                            break;


                    }

                    break;
            }

            // A missing file is logged and reported, and the method returns before the light or
            // any UI state changes, so the form stays in its option-selection state.
            if (!File.Exists(selectedLightSettings))
            {
                Utils.LogInfo("formscan/OpenCamera_Click: Umable to find camera INI file: " + selectedLightSettings);
                string msgHeader = "Camera INI settings";
                string msg = @"Camera setting file does not exist." + Environment.NewLine +
                                "Please contact GalroDor support.";
                formError_Info formInfo;
                Utils.RaiseError(msgHeader, msg, out formInfo, CloseActionEnum.CloseDialog);
                return;
            }

            Utils.LogInfo("formscan/OpenCamera_Click: selected INI File : " + selectedLightSettings);

           
            // Runs only after the settings file has been confirmed to exist.
            NewScansDB.UpdateLastScan();

            // When lightOn reports failure the method stops here, leaving the options panel
            // visible and scanState unchanged.
            if (!lightOn(false, true))
            {
                
                return;
            }

            // Swaps the option panel and its blocking overlay for the scan controls, and relabels
            // the scan button "Next" for the following step.
            pnlScanOptions.Hide();
            blockPanel.Hide();
            cbBackground.Visible = false;
            cbColorFamily.Visible = false;

            btnScan.Enabled = true;
            btnScan.Text = "Next";



            // scanState must be Start before ShowMsg below, because ShowMsg is called right after
            // the state change.
            scanState = ScanState.Start;
            pbRotateRight.Image = NewMainWindow.ArrowRight_ON;
            pbRotateLeft.Image = NewMainWindow.ArrowLeftON;

            // The event handler already runs on the UI thread, where Control.Invoke executes the
            // delegate directly, so these four changes happen before the method continues.
            pbRotateLeft.Invoke(new Action(() => { pbRotateLeft.Visible = true; }));
            pbRotateRight.Invoke(new Action(() =>{ pbRotateRight.Visible = true;}));
            label37.Invoke(new Action(() => { label37.Visible = true;}));
            panel13.Invoke(new Action(() => { panel13.Visible = true; }));
            // Resets the adjustment counters; the brightness, blue and green buttons change these
            // counters by one per click, so they count steps from this point and are not read from
            // the camera.
            tbSaturation.Text = "0";
            tbBlue.Text = "0";
            tbRed.Text = "0";
            tbGreen.Text = "0";
            tbBrightness.Text = "0";

            ShowMsg();

            CropControlsVisibility(false);
            panel7.Visible = true;

            if (canceled)
            {
                canceled = true;
            }

        }


        /// <summary>
        /// Puts the form back in ScanState.Init and shows the option panel with its overlay,
        /// selecting radio buttons by control name from the stored settings.
        /// </summary>
        private void showScanOptions()
        {
            scanState = ScanState.Init;
            ShowMsg();
            pnlScanOptions.Show();
            blockPanel.Show();
            cbBackground.Invoke(new Action
                                (() =>
                                    {
                                        cbBackground.Visible = false;
                                    }
                )
            );

            // Apply is disabled first and only re-enabled at the end of the try block, so it stays
            // disabled whenever restoring the stored choices fails.
            btnApplyIni.Invoke(new Action
                                (() =>
                                {
                                    btnApplyIni.Enabled = false;
                                }
                )
            );

            pnlScanOptions.Invoke(new Action(() =>
            {
                try
                {
                    // Controls.Find with searchAllChildren true looks through nested panels and
                    // returns an empty array when no control has that name, which the length check
                    // skips.
                    Control[] ctrs = pnlScanOptions.Controls.Find(Globals.settings.backgroudType, true);

                    if ((ctrs != null) && (ctrs.Length > 0))
                        ((RadioButton)ctrs[0]).Checked = true;

                    ctrs = pnlScanOptions.Controls.Find(Globals.settings.colorFamily, true);

                    if ((ctrs != null) && (ctrs.Length > 0))
                        ((RadioButton)ctrs[0]).Checked = true;

                    btnApplyIni.Enabled = true;
                }
                catch (Exception)
                {
                    // Reached when a lookup throws, for example on a null or empty stored name or
                    // on a matching control that is not a RadioButton; the white_white and black
                    // buttons are then checked as defaults.
                    white_white.Checked = true;
                    black.Checked = true;
                }
            }));
        }

        /// <summary>
        /// Opens a non-modal "Checking Camera Drivers" window, clears the crop overlay and the
        /// canceled flag, and calls Go only when CheckNetworkAndScansCredit succeeds.
        /// </summary>
        public void ShowScreen()
        {
            CameraDrivers = new ScansTable.Confirm( ConfirmMessageType.Conf)
            {
                Header = "Camera",
                TopMessage = "Checking Camera Drivers"
            };
            CameraDrivers.Show();

            Utils.LogInfo("formscan/ShowScreen: starting scan form");
            resetCrop();
            canceled = false;
          
           
            // Update forces a repaint so the status window and reset crop are drawn before the
            // check, which runs on the UI thread.
            this.Update();
            if (CheckNetworkAndScansCredit())
            {
                Go();
            }
            // The status window is closed whether or not the check passed.
            CameraDrivers.Close();
        }

     

      

    
        /// <summary>
        /// Builds a chain of dependent combo boxes: index 0 shows the background list at
        /// secondCheckBox, while indexes 1 and 2 fill the colour list and park the hidden
        /// background list at thirdCheckBox until a colour is picked. Each branch disables Apply
        /// until the chain is complete, and any other index changes nothing.
        /// </summary>
        private void cbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbColor.SelectedIndex == 0) //stone
            {
                cbBackground.Items.Clear();
                cbBackground.Items.AddRange(stoneBackground.ToArray());
                cbBackground.Location = secondCheckBox;
                cbBackground.Visible = true;
                cbColorFamily.Visible = false;
                btnApplyIni.Enabled = false;
            }
            else if (cbColor.SelectedIndex == 1) //Family
            {
                cbColorFamily.Items.Clear();
                cbColorFamily.Items.AddRange(fancyStoneColor.ToArray());
                cbColorFamily.Visible = true;
                cbColorFamily.Location = secondCheckBox;
                cbBackground.Visible = false;
                cbBackground.Location = thirdCheckBox;
                btnApplyIni.Enabled = false;

            }
            else if (cbColor.SelectedIndex == 2) // Gem Stone
            {
                cbColorFamily.Items.Clear();
                cbColorFamily.Items.AddRange(gemStoneColor.ToArray());
                cbColorFamily.Visible = true;
                cbColorFamily.Location = secondCheckBox;
                cbBackground.Visible = false;
                cbBackground.Location = thirdCheckBox;
                btnApplyIni.Enabled = false;
            }
        }

        /// <summary>
        /// Choosing a background is the last step of the combo chain, so it is the only combo
        /// change that enables Apply.
        /// </summary>
        private void cbBackground_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnApplyIni.Enabled = true;

        }

        /// <summary>
        /// Refills the background list for the chosen colour: gem stone mode (cbColor index 2) uses
        /// gemStoneBackground and every other mode uses stoneBackground. Apply stays disabled until
        /// a background is chosen.
        /// </summary>
        private void cbFancyColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbBackground.Items.Clear();
            if (cbColor.SelectedIndex == 2) // Gem Stone
            {
                cbBackground.Items.AddRange(gemStoneBackground.ToArray());
            }
            else
            {
                cbBackground.Items.AddRange(stoneBackground.ToArray());
            }

            cbBackground.Visible = true;
            btnApplyIni.Enabled = false;

        }

        /// <summary>
        /// degrees changes only when the text parses; non-numeric text leaves the previous value in
        /// place.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            double parsedDegrees;
            if (double.TryParse(textBox1.Text, out parsedDegrees))
                degrees = parsedDegrees;

        }

        //Crop
        private void initCrop()
        {

            // Starts the crop at half the display width with height width/1.33333, close to 4:3.
            // For an 800-pixel-wide window, cropWidth is 400 and 400/1.33333 = 300.00075, which
            // rounds to 300.
            cropWidth = DisplayWindow.Width / 2;
            cropHeight = Convert.ToInt32((double)cropWidth / 1.33333);

            // Offsets by DisplayWindow.Left and Top because the line controls are placed in the
            // same parent coordinates as DisplayWindow. The rectangle is centred horizontally and
            // its bottom sits on the display bottom: with Left 10, Width 800, Top 20 and Height
            // 600, the start point is (210, 320) and the bottom edge is at 620.
            cropStartX = ((DisplayWindow.Width - cropWidth) / 2) + DisplayWindow.Left;
            cropStartY = DisplayWindow.Height - cropHeight + DisplayWindow.Top;

            // Once cropEnabled is set, the crop buttons stop calling initCrop and keep adjusting
            // the current rectangle.
            cropEnabled = true;

            buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);

            cropLeftLine.Visible = true;
            cropTopLine.Visible = true;
            cropRightLine.Visible = true;
            cropBottomLine.Visible = true;

        }

        /// <summary>
        /// Clears cropEnabled, so the next crop button press rebuilds the default rectangle from
        /// initCrop instead of keeping the earlier position.
        /// </summary>
        private void resetCrop()
        {
            cropEnabled = false;
            cropLeftLine.Visible = false;
            cropTopLine.Visible = false;
            cropRightLine.Visible = false;
            cropBottomLine.Visible = false;

        }


        /// <summary>
        /// Draws the rectangle with four separate one-pixel-thick controls sized to the given width
        /// and height.
        /// </summary>
        private void buildCropRectangle(int x, int y, int width, int height)
        {

            cropTopLine.Location = new Point(x, y);
            cropTopLine.Size = new Size(width, 1);

            cropLeftLine.Location = new Point(x, y);
            cropLeftLine.Size = new Size(1, height);

            // The bottom line sits at y + height - 1 so that it lies on the last row of the
            // rectangle.
            cropBottomLine.Location = new Point(x, y + height - 1);
            cropBottomLine.Size = new Size(width, 1);


            cropRightLine.Location = new Point(x + width, y);
            cropRightLine.Size = new Size(1, height);

        }

        /// <summary>
        /// Grows the crop by 2 pixels of width, recomputing the height at 4:3, while the left edge
        /// is right of the display's left side and the top edge is more than one pixel below its
        /// top.
        /// </summary>
        private void btnCropPlus_Click(object sender, EventArgs e)
        {
            if (!cropEnabled) initCrop();

            if ((cropStartX > DisplayWindow.Left) && (cropStartY > (DisplayWindow.Top + 1)))
            {
                int firstWidth = cropWidth;
                int firstHeight = cropHeight;

                cropWidth = cropWidth + 2;
                cropHeight = Convert.ToInt32((double)cropWidth / 1.33333);

                // X moves by half the width change and Y by the whole height change, so the
                // rectangle stays centred and its bottom edge stays fixed. Example: 400x300
                // becomes 402 wide with 402/1.33333 = 301.50075, rounded to 302, so x moves by 1
                // and y by 2, and the bottom is unchanged.
                int sizeDiffX = (cropWidth - firstWidth) / 2;
                int sizeDiffY = (cropHeight - firstHeight);

                cropStartX = cropStartX - sizeDiffX;
                cropStartY = cropStartY - sizeDiffY;

                buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);


            }
            // The labels are refreshed even when the rectangle did not change, and they show
            // camera-image pixels rather than screen pixels.
            lblCropWidth.Text = "Width: " + getCropWidht().ToString();
            lblCropHeight.Text = "Height: " + getCropHeight().ToString();
            // A manual adjustment turns auto crop off; this raises autoCropToggle_CheckedChanged
            // only if the box was checked.
            autoCropToggle.Checked = false;

        }

        /// <summary>
        /// Shrinks the crop by 2 pixels of width while it is at least 200x150 and its top is more
        /// than 8 pixels above the display bottom. From 200x150 it shrinks once more to 198 wide
        /// with 198/1.33333 = 148.50037, which rounds to 149, and 198x149 is the smallest size
        /// reached.
        /// </summary>
        private void btnCropMinus_Click(object sender, EventArgs e)
        {
            if (!cropEnabled) initCrop();

            if ((cropStartY < (DisplayWindow.Top + DisplayWindow.Height) - 8) && cropWidth >= 200 && cropHeight >= 150)
            {
                int firstWidth = cropWidth;
                int firstHeight = cropHeight;

                cropWidth = cropWidth - 2;
                cropHeight = Convert.ToInt32((double)cropWidth / 1.33333);

                // Mirrors the grow step so the rectangle stays centred with a fixed bottom.
                // Example: 400x300 becomes 398x299 (298.50075 rounded), so x moves right by 1 and
                // y down by 1, and the bottom is still at y + 300.
                int sizeDiffX = (firstWidth - cropWidth) / 2;
                int sizeDiffY = (firstHeight - cropHeight);

                cropStartX = cropStartX + sizeDiffX;
                cropStartY = cropStartY + sizeDiffY;

                buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);


            }
            lblCropWidth.Text = "Width: " + getCropWidht().ToString();
            lblCropHeight.Text = "Height: " + getCropHeight().ToString();
            autoCropToggle.Checked = false;
        }
        /// <summary>
        /// Scales the on-screen crop width by the ratio of the CameraImageWidth resource to
        /// DisplayWindow's width. If that resource held 1600 and the window were 800 wide, a
        /// 400-pixel crop would be reported as 800. Convert.ToInt32 throws if the resource text is
        /// not an integer.
        /// </summary>
        private int getCropWidht()
        {
            int sensorWidth = Convert.ToInt32(Resources.CameraImageWidth);
            int sensorHeight = Convert.ToInt32(Resources.CameraImageHeight);

            float ratioW = (float)sensorWidth / (float)DisplayWindow.Width;

            int cropWidth_adjusted = Convert.ToInt32((float)cropWidth * ratioW);

            return (cropWidth_adjusted);

        }
        /// <summary>
        /// Scales the height by its own sensor-to-display ratio, so the reported size follows the
        /// sensor's aspect and is not forced to 4:3 when the display and sensor aspects differ.
        /// </summary>
        private int getCropHeight()
        {
            int sensorWidth = Convert.ToInt32(Resources.CameraImageWidth);
            int sensorHeight = Convert.ToInt32(Resources.CameraImageHeight);

            float ratioW = (float)sensorWidth / (float)DisplayWindow.Width;
            float ratioH = (float)sensorHeight / (float)DisplayWindow.Height;

            int cropHeight_adjusted = Convert.ToInt32((float)cropHeight * ratioH);

            return (cropHeight_adjusted);

        }

        /// <summary>
        /// Moves the crop up by 2 while its top is at least Top + 2, so the top edge never goes
        /// above DisplayWindow.Top.
        /// </summary>
        private void btnCropUp_Click(object sender, EventArgs e)
        {
            if (!cropEnabled) initCrop();

            if (cropStartY > (DisplayWindow.Top + 1))
            {
                cropStartY = cropStartY - 2;
                buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);
            }
            lblCropWidth.Text = "Width: " + getCropWidht().ToString();
            lblCropHeight.Text = "Height: " + getCropHeight().ToString();
            autoCropToggle.Checked = false;
        }

        /// <summary>
        /// Moves the crop down by 2 while its bottom is above the display bottom. A rectangle fresh
        /// from initCrop already touches the bottom, so this does nothing until the crop has been
        /// moved up.
        /// </summary>
        private void btnCropDown_Click(object sender, EventArgs e)
        {
            if (!cropEnabled) initCrop();

            if ((cropStartY + cropHeight) < ((DisplayWindow.Top + DisplayWindow.Height)))
            {
                cropStartY = cropStartY + 2;
                buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);
            }
            lblCropWidth.Text = "Width: " + getCropWidht().ToString();
            lblCropHeight.Text = "Height: " + getCropHeight().ToString();
            autoCropToggle.Checked = false;
        }

        /// <summary>
        /// The press-and-hold handlers make exactly one direction flag true and start cropTimer
        /// while the button is held, so the held action can repeat.
        /// </summary>
        private void btnCropPlus_MouseDown(object sender, MouseEventArgs e)
        {
            cropPlusPressed = true;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = false;

            cropTimer.Start();
            autoCropToggle.Checked = false;
        }

        /// <summary>
        /// Every MouseUp clears all four flags and stops the timer, so no movement continues after
        /// the button is released.
        /// </summary>
        private void btnCropPlus_MouseUp(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = false;
            cropTimer.Stop();
            autoCropToggle.Checked = false;
        }

        private void btnCropMinus_MouseDown(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = true;
            cropUpPressed = false;
            cropDownPressed = false;

            cropTimer.Start();
            autoCropToggle.Checked = false;
        }

        private void btnCropMinus_MouseUp(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = false;
            cropTimer.Stop();
            autoCropToggle.Checked = false;

        }

        private void btnCropUp_MouseDown(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = true;
            cropDownPressed = false;

            cropTimer.Start();
            autoCropToggle.Checked = false;
        }

        private void btnCropUp_MouseUp(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = false;
            cropTimer.Stop();
            autoCropToggle.Checked = false;
        }

        private void btnCropDown_MouseDown(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = true;

            cropTimer.Start();
        }

        private void btnCropDown_MouseUp(object sender, MouseEventArgs e)
        {
            cropPlusPressed = false;
            cropMinusPressed = false;
            cropUpPressed = false;
            cropDownPressed = false;
            cropTimer.Stop();
            autoCropToggle.Checked = false;
        }

        /// <summary>
        /// angleModifier is updated only when the text parses, so invalid text keeps the previous
        /// value.
        /// </summary>
        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            double parsedModifier;
            if (double.TryParse(textBox2.Text, out parsedModifier))
                angleModifier = parsedModifier;
        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            try
            {
                double percentage = degrees / Convert.ToDouble(textBox3.Text);
                textBox4.Text = percentage.ToString();
            }
            catch (Exception)
            {
                textBox4.Text = "Err!";
            }

        }

        /// <summary>
        /// Shared handler for the colour radio buttons; it runs for the button being checked and
        /// for the one being unchecked, and swaps each button's image to the resource named from
        /// its Text plus _ON_64X48 or _OFF_64X48.
        /// </summary>
        private void familyColor_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rd = (RadioButton)sender;

            Bitmap bmp;

            if (rd.Checked)
            {

                bmp = (Bitmap)Resources.ResourceManager.GetObject(rd.Text + "_ON_64X48");
                ((RadioButton)sender).Image = bmp;
                // The button's Tag is the colour-family key, so every button wired to this handler
                // needs a Tag. colorFamily is assigned before white.Checked is set so that the
                // background handler fired by that assignment previews with the new family.
                colorFamily = rd.Tag.ToString();

                // Gemstone families allow only a white background, so white is forced on and black
                // and gray are disabled until a non-gemstone family is chosen.
                if (colorFamily.StartsWith("gemstone"))
                {
                    white.Checked = true;

                    black.Enabled = false;
                    gray.Enabled = false;

                }
                else
                {

                    black.Enabled = true;
                    gray.Enabled = true;

                }

                Globals.settings.colorFamily = colorFamily;
                ReplacePreviewImage();

            }
            else
            {
                bmp = (Bitmap)Resources.ResourceManager.GetObject(rd.Text + "_OFF_64X48");
                ((RadioButton)sender).Image = bmp;
            }

        }

        /// <summary>
        /// Loads the preview resource named backgroundType, an underscore, then colorFamily,
        /// enables Apply, and writes the summary labels.
        /// </summary>
        private void ReplacePreviewImage()
        {
            try
            {

                Bitmap bmp = (Bitmap)Resources.ResourceManager.GetObject(backgroundType + "_" + colorFamily);
                previewScanImage.Image = bmp;
                btnApplyIni.Enabled = true;

                string[] fileData;
                string col = "";
                // A family starting with "fancy" is shown whole with underscores turned into
                // spaces, so a tag such as fancy_yellow reads "Fancy Yellow". Other families show
                // only the part after the first underscore, so gemstone_red reads "Red".
                if (colorFamily.StartsWith("fancy"))
                {
                    col = UppercaseEachWord(colorFamily.Replace('_', ' '));
                }
                else
                {
                    fileData = colorFamily.Split('_');
                    // A family with no underscore makes fileData[1] throw; the catch then logs the
                    // error after the image and Apply have already been updated, leaving the
                    // summary labels unchanged.
                    col = UppercaseEachWord(fileData[1]);
                }

                stoneSummery.Text = "Stone : " + col;

                backgroundSummery.Text = "Background : " + UppercaseFirst(backgroundType);


            }
            catch (Exception ex)
            {
                Utils.LogInfo("###ReplacePreviewImage ERROR:" + ex.ToString() + "###");
            }
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise it upper-cases the first
        /// character with the current culture and keeps the rest, so "gray" becomes "Gray".
        /// </summary>
        static string UppercaseFirst(string s)
        {

            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Splits on single spaces and capitalises each piece; consecutive spaces produce empty
        /// pieces that are kept, so the original spacing survives the join.
        /// </summary>
        static string UppercaseEachWord(string s)
        {
            List<string> ret = new List<string>();

            foreach (string word in s.Split(' '))
            {
                ret.Add(UppercaseFirst(word));
            }

            return String.Join(" ", ret);

        }

        /// <summary>
        /// Acts only for the button becoming checked, storing its Tag both in backgroundType and in
        /// Globals.settings.backgroudType before refreshing the preview.
        /// </summary>
        private void BackgroundColor_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rd = (RadioButton)sender;

            if (rd.Checked)
            {
                backgroundType = rd.Tag.ToString();
                Globals.settings.backgroudType = backgroundType;
                ReplacePreviewImage();
            }
        }


        /// <summary>
        /// Current selections, written by the radio-button handlers and combined by
        /// ReplacePreviewImage to build the preview resource name.
        /// </summary>
        public string colorFamily { get; set; }
        public string backgroundType { get; set; }

     
        /// <summary>
        /// When auto crop is turned on without the AutoCrop feature, the box is unchecked at once.
        /// That assignment re-enters this handler with Checked false, which skips the message and
        /// sets AutoCropChecked false; the outer call then shows the message and also ends with
        /// AutoCropChecked false.
        /// </summary>
        private void autoCropToggle_CheckedChanged(object sender, EventArgs e)
        {
            if (autoCropToggle.Checked && !Globals.DiacamAPI.GetFeatures(Features.AutoCrop, false))
            {
                autoCropToggle.Checked = false;
                Confirm messageBox = new Confirm(ConfirmMessageType.Message)
                {
                    Header = "Error",
                    TopMessage = "To enable this feature please contact GalroDor Support.",
                    YesbtnText = "OK"

                };
                messageBox.ShowDialog();
                Utils.LogInfo("formscan/autoCropToggle_CheckedChanged: Auto Crop feature disabled");
            }

            AutoCropChecked = autoCropToggle.Checked;
            
        }

       
        private void pnlScanOptions_Paint(object sender, PaintEventArgs e)
        {

        }

        private void stoneSummery_Click(object sender, EventArgs e)
        {

        }

        private void backgroundSummery_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sizes the form to NewMainWindow.P and restores the last scan's choices. On first display
        /// this runs in addition to the restore done in formscan_VisibleChanged.
        /// </summary>
        private void formscan_Shown(object sender, EventArgs e)
        {

            Size = NewMainWindow.P.Size;
            NewGlobals.updatepremium();

            preSelectFromLastScan();
        }

        private void formscan_Load(object sender, EventArgs e)
        {
            panel9.Visible = panel2.Visible = true;

        }

        /// <summary>
        /// Runs only when the last scan has both Item and Stype. It replays clicks on the item
        /// picture, the type radio button and the background radio button to rebuild the UI.
        /// </summary>
        private void preSelectFromLastScan()
        {
            

            if (!(string.IsNullOrEmpty(Globals.scanRes.Last().Item) || string.IsNullOrEmpty(Globals.scanRes.Last().Stype)))
            {
                // Item, type and background are saved before the simulated clicks and written back
                // afterwards (see the assignments below), so anything those click handlers write
                // into the record is replaced by the original values.
                string item = Globals.scanRes.Last().Item;

                string S = Globals.scanRes.Last().Stype;
                string bg = Globals.scanRes.Last().SBackground;


                if (Globals.scanRes.Last().Item == "Diamond")
                {
                    pictureBox1_Click(null, null);

                }
                if (Globals.scanRes.Last().Item == "Gem Stone")
                {
                    pictureBox2_Click(null, null);
                }
                if (Globals.scanRes.Last().Item == "Rough")
                {
                    pictureBox3_Click(null, null);
                }
                if (Globals.scanRes.Last().Item == "Jewelry")
                {
                    pictureBox4_Click_1(null, null);
                }

                // One radio button position serves several item kinds; for example "White",
                // "Emerald" and "Ring" all select NewradioButton1.
                switch (S)
                {
                    case "White":
                    case "Emerald":
                    case "Ring":


                        NewradioButton1.PerformClick();
                        break;

                    case "Yellow":
                    case "Ruby":
                    case "Earring":
                        NewradioButton2.PerformClick();
                        break;
                    case "Pink":
                    case "Sapphire":
                    case "Bracelet":
                        NewradioButton3.PerformClick();
                        break;
                    case "Blue":
                    case "Necklace":
                        NewradioButton4.PerformClick();
                        break;
                    case "Watch":
                        NewradioButton5.PerformClick();
                        break;
                        case "Accessory" :
                         NewradioButton6.PerformClick();
                        break;
                }



                // A null or unrecognised background falls through to the default case and selects
                // radioButton2, the same as "White".
                switch (bg)
                {
                    case "Black":
                        radioButton3.PerformClick();
                        break;

                    case "Gray":
                        radioButton1.PerformClick();

                        break;

                    case "White":
                    default:
                        radioButton2.PerformClick();
                        break;
                   


                }
                Globals.scanRes.Last().Item = item;
                Globals.scanRes.Last().Stype = S;
                Globals.scanRes.Last().SBackground = bg;

                changePicture();
                
            }
     
        }

        /// <summary>
        /// On show, the last scan is reloaded, the scan and crop controls are hidden, the crop is
        /// reset and the previous choices are restored. On hide, the device and timers are shut
        /// down and the camera is released.
        /// </summary>
        private void formscan_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                NewScansDB.GetLastScan();
                panel7.Visible = false;
                panel13.Visible = false;
                CropControlsVisibility(false); resetCrop();


                preSelectFromLastScan();

            }
            else
            {
                
                scanState = ScanState.Init;
                CloseDevice();

                if (secturityTimer != null)
                    secturityTimer.Stop();

                if (timer != null)
                    timer.Dispose();

                if (Camera != null)
                {
                    // The frame handler is detached before memory is freed and the camera exits,
                    // so no frame event reaches onFrameEvent during teardown.
                    Camera.EventFrame -= onFrameEvent;

                    // Image memory is freed only for a non-zero id, and any failure is swallowed
                    // so that Exit still runs.
                    if (Globals.currentformscan.UEyeS32MemID != 0)
                    {
                        try
                        {
                            Camera.Memory.Free(Globals.currentformscan.UEyeS32MemID);
                        }
                        catch
                        {
                        }
                    }

                   
                  

                    Camera.Exit();
                    // Nulling Camera makes a later hide skip this block and lets the camera be
                    // opened again.
                    Camera = null;

                }
            }
        }

        /// <summary>
        /// Raises exposure by one unit above its current value and adds one to the brightness
        /// counter. int.Parse throws on non-integer counter text before the camera is touched, and
        /// Camera must be open.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            double h;
            int b = int.Parse(tbBrightness.Text);
            b++;
            tbBrightness.Text = b.ToString();
            Camera.Timing.Exposure.Get(out h);
            Camera.Timing.Exposure.Set(h + 1);
        }

        /// <summary>
        /// Lowers exposure by one unit below its current value and takes one from the brightness
        /// counter.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            double h;
            int b = int.Parse(tbBrightness.Text);
            b--;
            tbBrightness.Text = b.ToString();
            Camera.Timing.Exposure.Get(out h);
            Camera.Timing.Exposure.Set(h-1);
        }

        /// <summary>
        /// Each click adds 1 to the displayed blue counter but 2 to the scaled hardware blue gain;
        /// for example, counter 0 to 1 moves the gain from h to h + 2.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            int h;
            int b = int.Parse(tbBlue.Text);
            b++;
            tbBlue.Text = b.ToString();

            Camera.Gain.Hardware.Scaled.GetBlue(out h);
            Camera.Gain.Hardware.Scaled.SetBlue(h + 2);
        }

        /// <summary>
        /// Takes 1 from the blue counter and 2 from the scaled blue gain.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            int h;
            int b = int.Parse(tbBlue.Text);
            b--;
            tbBlue.Text = b.ToString();

            Camera.Gain.Hardware.Scaled.GetBlue(out h);
            Camera.Gain.Hardware.Scaled.SetBlue(h-2);

        }

        /// <summary>
        /// Adds 1 to the green counter and 2 to the scaled green gain, the same 1-to-2 ratio as the
        /// blue buttons.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            int h;
            int b = int.Parse(tbGreen.Text);
            b++;
            tbGreen.Text = b.ToString();
            Camera.Gain.Hardware.Scaled.GetGreen(out h);
            Camera.Gain.Hardware.Scaled.SetGreen(h+2);

        }
    }

}
