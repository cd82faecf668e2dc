/*
 * A dialog that shows IMyImageItem objects as 150×150 thumbnails and returns the one the user
 * picks. The caller builds it with the item list, which fills the ListView at once, and may then
 * set SelectedItem to preselect an entry. After showing it, the caller reads SelectedItem. OK or a
 * double-click stores the first selected item; Cancel leaves SelectedItem as it was. Form settings
 * are loaded when the form opens and saved when it closes.
 */
using Ac.Mui;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    internal class MyImageItemBrowser : Form
    {
        private List<IMyImageItem> _items;
        private IMyImageItem _selectedItem;

        private IContainer components;
        internal Button buttonOK;
        internal Button buttonCancel;
        internal ListView ListViewImages;
        internal ImageList ImageListImagesLarge;

        /// <summary>
        /// The setter selects the matching list entry by ListItemKey. It only has an effect once
        /// LoadItems has filled the list, which means after the constructor that takes items.
        /// </summary>
        public IMyImageItem SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; SelectSelectedItem(); }
        }

        #region Constructors
        /// <summary>
        /// Used alone by the designer; Localization.SetControlsText is skipped at design time.
        /// </summary>
        public MyImageItemBrowser()
        {
            InitializeComponent();
            if (base.DesignMode == false)
            {
                Localization.SetControlsText(this);
            }
        }

        public MyImageItemBrowser(List<IMyImageItem> items)
            : this()
        {
            this.FormClosed += MyImageItemBrowser_FormClosed;
            this.Load += MyImageItemBrowser_Load;

            PelreLia.Gui.GuiDisableCompatibleTextRendering.Run(this);

            _items = items;
            LoadItems();
        }

        private void MyImageItemBrowser_Load(object sender, EventArgs e)
        {
            Common.FormSettings.FormSettingsManager.LoadFormData(this);
            // The location is set after LoadFormData, so the form opens at the mouse-based
            // position.
            this.Location = FormUtilities.GetFormLocationByMouse(this);
        }

        private void MyImageItemBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {
            Common.FormSettings.FormSettingsManager.SaveFormData(this);
        }
        #endregion
        /// <summary>
        /// Only items with ListItemVisible set are shown. Each image is scaled and centred on white
        /// to the ImageList size and stored under ListItemKey. The ListViewItem uses the same key
        /// as its Name and ImageKey, and keeps the item itself in Tag for SubmitForm.
        /// </summary>
        private void LoadItems()
        {
            for (int i = 0; i <= (_items.Count - 1); i++)
            {
                IMyImageItem t = _items[i];
                if (t.ListItemVisible == true)
                {
                    Bitmap imageLarge = null;
                    if (t.ListItemLargeImage != null)
                    {
                        imageLarge = t.ListItemLargeImage;
                    }
                    imageLarge = ImageUtils.ScaleAndCenterImageToFit(imageLarge, this.ImageListImagesLarge.ImageSize.Width, this.ImageListImagesLarge.ImageSize.Height, Color.White);
                    ImageListImagesLarge.Images.Add(t.ListItemKey, imageLarge);

                    ListViewItem item = new ListViewItem();
                    item.Name = t.ListItemKey;
                    item.Text = t.ListItemText;
                    item.ImageKey = t.ListItemKey;
                    item.Tag = t;
                    ListViewImages.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Clears the existing selection first, so an unknown key or a null item leaves nothing
        /// selected.
        /// </summary>
        private void SelectSelectedItem()
        {
            foreach (var item in ListViewImages.SelectedItems)
            {
                (item as ListViewItem).Selected = false;
            }
            if (_selectedItem != null && ListViewImages.Items.ContainsKey(_selectedItem.ListItemKey) == true)
            {
                ListViewImages.Focus();
                ListViewImages.Items[_selectedItem.ListItemKey].Selected = true;
                ListViewImages.Select();
                ListViewImages.FocusedItem = ListViewImages.Items[_selectedItem.ListItemKey];
                ListViewImages.Select();
            }
        }

        /// <summary>
        /// With no selection, SelectedItem becomes null even though DialogResult is OK.
        /// </summary>
        private void SubmitForm()
        {
            if (ListViewImages.SelectedItems.Count > 0)
            {
                _selectedItem = ListViewImages.SelectedItems[0].Tag as IMyImageItem;
            }
            else
            {
                _selectedItem = null;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            SubmitForm();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // Cancel does not touch _selectedItem, so SelectedItem still returns any value set
            // before the dialog was shown.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void ListViewImages_DoubleClick(object sender, EventArgs e)
        {
            SubmitForm();
        }

        private void ListViewImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK is enabled only while an item is selected; a double-click needs an item under the
            // pointer.
            buttonOK.Enabled = ListViewImages.SelectedItems.Count > 0;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components owns ImageListImagesLarge, so disposing it also releases the
                // thumbnails.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The ImageList size set here (150×150) is the size LoadItems scales every image to.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ListViewImages = new ListView();
            this.ImageListImagesLarge = new ImageList(this.components);
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.SuspendLayout();
            //
            // ListViewImages
            //
            this.ListViewImages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ListViewImages.LargeImageList = this.ImageListImagesLarge;
            this.ListViewImages.Location = new Point(12, 12);
            this.ListViewImages.Name = "ListViewImages";
            this.ListViewImages.Size = new Size(668, 426);
            this.ListViewImages.TabIndex = 2;
            this.ListViewImages.UseCompatibleStateImageBehavior = false;
            this.ListViewImages.DoubleClick += new EventHandler(this.ListViewImages_DoubleClick);
            this.ListViewImages.SelectedIndexChanged += new EventHandler(this.ListViewImages_SelectedIndexChanged);
            //
            // ImageListImagesLarge
            //
            this.ImageListImagesLarge.ColorDepth = ColorDepth.Depth16Bit;
            this.ImageListImagesLarge.ImageSize = new Size(150, 150);
            this.ImageListImagesLarge.TransparentColor = Color.Transparent;
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(605, 444);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.btCancel_Click);
            //
            // buttonOK
            //
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(524, 444);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.okButton_Click);
            //
            // MyImageItemBrowser
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(692, 473);
            this.Controls.Add(this.ListViewImages);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(284, 289);
            this.Name = "MyImageItemBrowser";
            this.ShowIcon = false;
            this.Text = "Select image";
            this.ResumeLayout(false);
        }
    }
}
