/*
 * Lets a user edit the pick lists for shape, color, clarity, lab, item and four type groups. Each
 * list appears as a ListView of removable chips. The constructor fills shape, color, clarity, lab
 * and item from a NewScan instance and the four type lists from fixed values, so each list field
 * starts with the values its ListView shows. Pressing Enter in a text box adds the typed value to
 * both the field and the ListView unless the field already has it. Clicking a chip's X button
 * removes the value from the field and hides its row. Item builds each chip and picks its remove
 * handler from a type string, so the names passed to it must match its switch cases.
 */
using CyreRel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for ManageFieldsView.xaml
    /// </summary>
    public partial class ManageFieldsView : UserControl
    {
        /// <summary>
        /// Each list is what the add handlers check for duplicates and what the remove handlers
        /// take entries out of, so it holds the values the user has kept on that tab.
        /// </summary>
        List<string> ItemList = new List<string>();
        List<string> TypeDiamondList = new List<string>();
        List<string> TypeRoughList = new List<string>();
        List<string> TypeGemStoneList = new List<string>();
        List<string> TypeJewelryList = new List<string>();
        List<string> ShapeList = new List<string>();
        List<string> ColorList = new List<string>();
        List<string> ClarityList = new List<string>();
        List<string> LabList = new List<string>();
        public ManageFieldsView()
        {
            InitializeComponent();

            NewScan scan = new NewScan();

            ShapeList = scan.ShapeList;
            // RemoveAt(0) drops the first entry of the list NewScan supplies before anything is
            // shown. Each of these four lists therefore needs at least one entry, or the
            // constructor throws ArgumentOutOfRangeException.
            ShapeList.RemoveAt(0);
            ShapeList.ForEach(x => { lvShape.Items.Add(Item("Shape",x)); });
            
            ColorList = scan.ColorList;
            ColorList.RemoveAt(0);
            ColorList.ForEach(x => { lvColor.Items.Add(Item("Color", x)); });
            
            ClarityList = scan.ClarityList;
            ClarityList.RemoveAt(0);
            ClarityList.ForEach(x => { lvClarity.Items.Add(Item("Clarity", x)); });
            
            LabList = scan.LabList;
            LabList.RemoveAt(0);
            LabList.ForEach(x => { lvLab.Items.Add(Item("Lab", x)); });

            // Unlike the four lists above, ItemList is shown in full, with no entry dropped.
            ItemList = scan.ItemList;
            ItemList.ForEach(x => { lvItem.Items.Add(Item("Item", x)); });

            // The four type lists start from fixed values here rather than from NewScan.
            // TypeDiamond and TypeRough begin with the same four colors but are separate lists, so
            // editing one leaves the other unchanged.
            TypeDiamondList = new List<string>() { "White", "Yellow", "Pink", "Blue" };
            TypeRoughList = new List<string>() { "White", "Yellow", "Pink", "Blue" };
            TypeGemStoneList = new List<string>() { "Ruby", "Sapphire", "Emerald" };
            TypeJewelryList = new List<string>() { "Ring", "Earring", "Bracelet", "Necklace", "Watch", "Accessory" };
            
            // Each call passes the type name that Item's switch maps to the matching remove
            // handler.
            TypeDiamondList.ForEach(x => { lvTypeDiamond.Items.Add(Item("TypeDiamond",x)); });
            TypeRoughList.ForEach(x => { lvTypeRough.Items.Add(Item("TypeRough", x)); });
            TypeGemStoneList.ForEach(x => { lvTypeGemStone.Items.Add(Item("TypeGemStone", x)); });
            TypeJewelryList.ForEach(x => { lvTypeJewelry.Items.Add(Item("TypeJewelry", x)); });

            // The Item and Type columns are made visible only for admins; for other users they are
            // left as they are.
            if (Globals.IsAdmin)
            {
                ItemCol.Visibility = Visibility.Visible;
                TypeCol.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Adds the typed shape when Enter is pressed, and lets other keys pass through. Contains
        /// uses ordinal, case-sensitive equality, so with Round in the list, round is still
        /// accepted as new. Empty text is also accepted, once, as an empty string entry.
        /// </summary>
        private void tbShape_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!ShapeList.Contains(tbShape.Text))
                {
                    lvShape.Items.Add(Item("Shape", tbShape.Text));
                    ShapeList.Add(tbShape.Text);
                    tbShape.Text = "";
                    // Handled is set only after a successful add. On a duplicate, an OK dialog
                    // reports it and the text stays in the box for editing.
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Shape is in the list" }.ShowDialog();
            }
        }
        /// <summary>
        /// Same flow as tbShape_KeyDown, checking ColorList and adding to lvColor.
        /// </summary>
        private void tbColor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!ColorList.Contains(tbColor.Text))
                {
                    lvColor.Items.Add(Item("Color", tbColor.Text));
                    ColorList.Add(tbColor.Text);
                    tbColor.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Color is in the list" }.ShowDialog();
            }
        }
        /// <summary>
        /// Same flow as tbShape_KeyDown, checking ClarityList and adding to lvClarity.
        /// </summary>
        private void tbClarity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!ClarityList.Contains(tbClarity.Text))
                {
                    lvClarity.Items.Add(Item("Clarity", tbClarity.Text));
                    ClarityList.Add(tbClarity.Text);
                    tbClarity.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Clarity is in the list" }.ShowDialog();
            }
        }
        /// <summary>
        /// Same flow as tbShape_KeyDown, checking LabList and adding to lvLab.
        /// </summary>
        private void tbLab_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!LabList.Contains(tbLab.Text))
                {
                    lvLab.Items.Add(Item("Lab", tbLab.Text));
                    LabList.Add(tbLab.Text);
                    tbLab.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Lab is in the list" }.ShowDialog();
            }
        }

        /// <summary>
        /// Builds one chip: a ListViewItem holding a Border, which holds a horizontal StackPanel
        /// with the X button first and the value text second. The remove handlers rely on this
        /// exact nesting to walk up from the button to its ListViewItem through three Parent steps.
        /// A type string not in the switch yields a chip whose button has no click handler.
        /// </summary>
        ListViewItem Item(string type,string value) {
            ListViewItem item = new ListViewItem();
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
            Border border = new Border() { BorderBrush = Brushes.Black, BorderThickness = new Thickness(0.6), CornerRadius = new CornerRadius(5) };
            TextBlock text = new TextBlock() { Margin = new Thickness(5, 0, 5, 5), FontWeight = FontWeights.Normal, Foreground = Brushes.Black, FontSize = 12, FontFamily = new FontFamily("Bahnschrift"), Text = value };

            // The button Name carries the value, with '-' turned into '_' and then passed through
            // FixSpecialChars. The remove handlers remove the list entry by the Tag, which keeps
            // the stored text unchanged.
            Button btn = new Button() {
                HorizontalContentAlignment = HorizontalAlignment.Left,
                VerticalContentAlignment = VerticalAlignment.Top,
                FontSize = 12,
                Margin = new Thickness(5, 0, 0, 3),
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                Content = "X",
                Name = CyreRel.Utils.FixSpecialChars(value.Replace("-","_")),
                Tag = value
            };
            // The type string decides which list the X button removes from. For example,
            // Item("Lab", v) wires RemoveLab, which takes v out of LabList.
            switch (type) {
                case "Item": btn.Click += RemoveItem; break;
                case "TypeDiamond": btn.Click += RemoveTypeDiamond; break;
                case "TypeRough": btn.Click += RemoveTypeRough; break;
                case "TypeGemStone": btn.Click += RemoveTypeGemStone; break;
                case "TypeJewelry": btn.Click += RemoveTypeJewelry;break;
                case "Shape": btn.Click += RemoveShape; break;
                case "Lab": btn.Click += RemoveLab; break;
                case "Clarity": btn.Click += RemoveClarity; break;
                case "Color": btn.Click += RemoveColor; break;
            }

            panel.Children.Add(btn);
            panel.Children.Add(text);
            border.Child = panel;
            
            item.Content = border;

            return item;
        }

        /// <summary>
        /// Removes the entry held in the button's Tag, then collapses its row rather than taking it
        /// out of the ListView. If the row layout differs, the cast throws and is swallowed, so the row
        /// stays visible although the list entry is already gone.
        /// </summary>
        private void RemoveItem(object sender, RoutedEventArgs e)
        {
            try
            {
                // Remove takes out the first match only, and the add handlers refuse values
                // already present. Once a value is removed, it can be typed in again. Re-adding
                // appends a new row, while the collapsed old row stays in the ListView.
                ItemList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for TypeDiamondList.
        /// </summary>
        private void RemoveTypeDiamond(object sender, RoutedEventArgs e)
        {
            try
            {
                TypeDiamondList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for TypeRoughList.
        /// </summary>
        private void RemoveTypeRough(object sender, RoutedEventArgs e)
        {
            try
            {
                TypeRoughList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for TypeGemStoneList.
        /// </summary>
        private void RemoveTypeGemStone(object sender, RoutedEventArgs e)
        {
            try
            {
                TypeGemStoneList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for TypeJewelryList.
        /// </summary>
        private void RemoveTypeJewelry(object sender, RoutedEventArgs e)
        {
            try
            {
                TypeJewelryList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for ShapeList.
        /// </summary>
        private void RemoveShape(object sender, RoutedEventArgs e)
        {
            try
            {
                ShapeList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for LabList.
        /// </summary>
        private void RemoveLab(object sender, RoutedEventArgs e)
        {
            try
            {
                LabList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for ClarityList.
        /// </summary>
        private void RemoveClarity(object sender, RoutedEventArgs e)
        {
            try
            {
                ClarityList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }
        /// <summary>
        /// Same as RemoveItem, for ColorList.
        /// </summary>
        private void RemoveColor(object sender, RoutedEventArgs e)
        {
            try
            {
                ColorList.Remove((string)((Button)sender).Tag);
                ((ListViewItem)((Border)((StackPanel)((Button)sender).Parent).Parent).Parent).Visibility = Visibility.Collapsed;

            }
            catch { }
        }

        /// <summary>
        /// Same add flow as tbShape_KeyDown, checking ItemList and adding to lvItem.
        /// </summary>
        private void tbItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!ItemList.Contains(tbItem.Text))
                {
                    lvItem.Items.Add(Item("Item", tbItem.Text));
                    ItemList.Add(tbItem.Text);
                    tbItem.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Item is in the list" }.ShowDialog();
            }
        }

        /// <summary>
        /// Adds to TypeDiamondList only; TypeRoughList is a separate list, even though both start
        /// with the same colors.
        /// </summary>
        private void tbTypeDiamond_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!TypeDiamondList.Contains(tbTypeDiamond.Text))
                {
                    lvTypeDiamond.Items.Add(Item("TypeDiamond", tbTypeDiamond.Text));
                    TypeDiamondList.Add(tbTypeDiamond.Text);
                    tbTypeDiamond.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Type Diamond is in the list" }.ShowDialog();
            }
        }

        /// <summary>
        /// Same add flow, checking TypeRoughList and adding to lvTypeRough.
        /// </summary>
        private void tbTypeRough_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!TypeRoughList.Contains(tbTypeRough.Text))
                {
                    lvTypeRough.Items.Add(Item("TypeRough", tbTypeRough.Text));
                    TypeRoughList.Add(tbTypeRough.Text);
                    tbTypeRough.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Type Rough is in the list" }.ShowDialog();
            }
        }

        /// <summary>
        /// Same add flow, checking TypeGemStoneList and adding to lvTypeGemStone.
        /// </summary>
        private void tbTypeGemStone_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!TypeGemStoneList.Contains(tbTypeGemStone.Text))
                {
                    lvTypeGemStone.Items.Add(Item("TypeGemStone", tbTypeGemStone.Text));
                    TypeGemStoneList.Add(tbTypeGemStone.Text);
                    tbTypeGemStone.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Type GemStone is in the list" }.ShowDialog();
            }
        }

        /// <summary>
        /// Same add flow, checking TypeJewelryList and adding to lvTypeJewelry.
        /// </summary>
        private void tbTypeJewelry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!TypeJewelryList.Contains(tbTypeJewelry.Text))
                {
                    lvTypeJewelry.Items.Add(Item("TypeJewelry", tbTypeJewelry.Text));
                    TypeJewelryList.Add(tbTypeJewelry.Text);
                    tbTypeJewelry.Text = "";
                    e.Handled = true;
                }
                else
                    new Confirm(ConfirmMessageType.OkButton) { Header = "Info", TopMessage = "Type Jewelry is in the list" }.ShowDialog();
            }
        }
    }
}
