/*
 * Collects images with optional EXIF data from the camera or gallery and shows them as a grid of
 * square cells, with an add button in the cell after the last image. A tap on that button
 * registers a SlaveActivity under a random key and starts it; that activity opens a
 * capture-or-gallery chooser, and its result handler loads the chosen images, asking for storage
 * permission when reading a captured file needs it. AddImage stores each image and places a
 * downscaled preview, and removing one shifts later cells back and drops empty rows. PlaceGridItem
 * turns a flat index into a row and column and adds rows as needed.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using System;
using System.Collections.Generic;
using System.Linq;
using Universal.Android.App;
using Universal.Android.Extensions;

using static Android.Manifest;
using static Android.OS.Environment;

using Activity = Android.App.Activity;
using APIPermission = Android.Content.PM.Permission;
using File = Java.IO.File;
using Orientation = Android.Widget.Orientation;

namespace Universal.Android.Widget
{
    public class ImageSelector : LinearLayout, IPermissionRequestDelegator
    {
        /// <summary>
        /// Cells per row; starts at 3 and is the divisor in every index-to-row-and-column mapping.
        /// </summary>
        protected Int32 mColumnCount;
        /// <summary>
        /// Images in grid order with their EXIF data, null when none was read; each preview's grid
        /// index equals its position here, and the add button sits at index Count.
        /// </summary>
        protected List<(Bitmap image, ExifInterface exifData)> mImageData;
        /// <summary>
        /// Row views from top to bottom, each also added as a child of this layout.
        /// </summary>
        protected List<Row> mRows;

        /// <summary>
        /// When set, the permission request for reading a captured photo goes to this handler with
        /// a callback that loads the photo; when null, the helper activity asks instead.
        /// </summary>
        public EventHandler<PermissionRequestEventArgs> PermissionRequestHandler { get; set; }

        protected ImageSelectorAddImageButton AddImageButton { get; set; }
        public Int32 ColumnCount
        {
            get { return mColumnCount; }
            // Rows are built anew with the new cell count and the items placed back in order, so
            // the index math in PlaceGridItem and remove matches every row.
            set
            {
                // Children are collected row by row and cell by cell, so previews keep their order
                // and the add button stays last. With 4 images going from 3 to 2 columns, the 5
                // items fill 3 rows and the add button at index 4 lands in row 2, column 0. The
                // value must be positive: with 0 or less, Capacity never covers the items and
                // PlaceGridItem keeps adding rows.
                var items = mRows.SelectMany(x => x.Cells).SelectMany(x => x.EnumerateChildren()).ToList();
                foreach (var row in mRows)
                {
                    row.Cells.ForEach(x => x.RemoveAllViews());
                    RemoveView(row);
                }
                mRows.Clear();
                mColumnCount = value;
                for (Int32 i = 0; i < items.Count; i++)
                {
                    PlaceGridItem(items[i], i);
                }
            }
        }
        /// <summary>
        /// Projections over mImageData, enumerated anew on each access.
        /// </summary>
        public IEnumerable<Bitmap> Images => mImageData.Select(x => x.image);
        public IEnumerable<ExifInterface> ExifData => mImageData.Select(x => x.exifData);
        /// <summary>
        /// Cells in the current rows; PlaceGridItem adds rows until this covers every image plus
        /// the add button.
        /// </summary>
        public Int32 Capacity => mRows.Count * mColumnCount;

        public ImageSelector(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { }
        public ImageSelector(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public ImageSelector(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public ImageSelector(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }
        public ImageSelector(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            mImageData = new List<(Bitmap image, ExifInterface exifData)>();
            mRows = new List<Row>();
            // Set before the add button is placed, so the first row is built with three cells.
            mColumnCount = 3;

            Orientation = Orientation.Vertical;
            // Lets child views draw outside their bounds; Row and its cells turn clipping off too.
            ClipChildren = false;

            AddImageButton = new ImageSelectorAddImageButton(context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            // Each tap creates its own helper activity and target file, which the handlers below
            // capture.
            AddImageButton.Click += (sender, eventArgs) =>
            {
                SlaveActivity slaveActivity = new SlaveActivity();
                StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
                // The capture target in the public DCIM directory is named from local time to the
                // second; whether it exists later tells a saved camera photo apart from other
                // results.
                var file = new File(GetExternalStoragePublicDirectory(DirectoryDcim), DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
                // Runs when the helper activity is created, so the chooser starts from that
                // activity and its result reaches the ActivityResult handler below.
                slaveActivity.Create += savedInstanceState =>
                {
                    Intent takePicIntent = new Intent(MediaStore.ActionImageCapture);
                    // The "output" key is the value of MediaStore.ExtraOutput; the camera app
                    // writes the full photo to this file.
                    takePicIntent.PutExtra("output", global::Android.Net.Uri.FromFile(file));

                    Intent getGalleryIntent = new Intent(Intent.ActionGetContent);
                    getGalleryIntent.SetType("image/*");
                    // Lets the gallery return several images, which then arrive in ClipData
                    // instead of Data.
                    getGalleryIntent.PutExtra(Intent.ExtraAllowMultiple, true);

                    // The camera intent is the chooser's main target and the gallery intent is
                    // offered beside it.
                    Intent chooserIntent = Intent.CreateChooser(takePicIntent, "Import Photos");
                    chooserIntent.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] { getGalleryIntent });
                    // Request code 0 is the one the result handler checks.
                    slaveActivity.Instance.StartActivityForResult(chooserIntent, 0);
                };
                slaveActivity.ActivityResult += (int requestCode, Result resultCode, Intent data) =>
                {
                    if (requestCode == 0)
                    {
                        if (resultCode == Result.Ok)
                        {
                            // An existing target file means the camera saved a photo there;
                            // otherwise the result is an inline image or a gallery pick.
                            if (file.Exists())
                            {
                                // Reading the saved photo needs storage permission; when it is
                                // already granted, the image and its EXIF are loaded at once.
                                if (Context.CheckSelfPermission(Permission.WriteExternalStorage) == APIPermission.Granted)
                                {
                                    var uri = global::Android.Net.Uri.FromFile(file);
                                    AddImage(Context.ContentResolver.GetUprightBitmap(uri), Context.ContentResolver.GetExifInterface(uri));
                                }
                                else if (PermissionRequestHandler != null)
                                {
                                    // The handler gets the permission list and a callback, and the
                                    // photo is added only if that callback is invoked; the helper
                                    // activity is finished right after this branch either way.
                                    PermissionRequestHandler(this, new PermissionRequestEventArgs(new[] { Permission.WriteExternalStorage }, () =>
                                    {
                                        var uri = global::Android.Net.Uri.FromFile(file);
                                        AddImage(Context.ContentResolver.GetUprightBitmap(uri), Context.ContentResolver.GetExifInterface(uri));
                                    }));
                                }
                                else
                                {
                                    // Without a delegate, permission is requested directly only if
                                    // the manifest declares it and the context is an Activity.
                                    // Otherwise this throws. The helper activity asks, stays open
                                    // for the answer and loads the photo after a grant.
                                    if (Context.GetManifestPermissions().Contains(Permission.WriteExternalStorage) && Context is Activity)
                                    {
                                        slaveActivity.Instance.RequestPermissionsResult += (permissionRequestCode, permissions, grantResults) =>
                                        {
                                            if (grantResults.Contains(APIPermission.Granted))
                                            {
                                                var uri = global::Android.Net.Uri.FromFile(file);
                                                AddImage(Context.ContentResolver.GetUprightBitmap(uri), Context.ContentResolver.GetExifInterface(uri));
                                            }
                                            // Closes the helper once the answer arrives, whether
                                            // or not permission was granted.
                                            slaveActivity.Instance.Finish();
                                        };
                                        ActivityCompat.RequestPermissions(slaveActivity.Instance, new[] { Permission.WriteExternalStorage }, 0);
                                        return;
                                    }
                                    else
                                        throw new PermissionsRequiredException(new[] { Permission.WriteExternalStorage });
                                }
                            }
                            else if (data.Extras != null && data.Extras.Get("data") is Bitmap)
                            {
                                // An image returned inline under the "data" extra, as camera apps
                                // do for a thumbnail, is added without EXIF data.
                                var bitmap = (Bitmap)data.Extras.Get("data");
                                AddImage(bitmap);
                            }
                            else
                            {
                                // A single gallery pick arrives in Data and a multiple pick in
                                // ClipData, whose items are added in order; Data is tested first,
                                // so when both are set only Data is used.
                                if (data.Data != null)
                                {
                                    var uri = data.Data;
                                    AddImage(Context.ContentResolver.GetUprightBitmap(uri), Context.ContentResolver.GetExifInterface(uri));
                                }
                                else if (data.ClipData != null)
                                {
                                    var clipData = data.ClipData;
                                    for (Int32 i = 0; i < clipData.ItemCount; i++)
                                    {
                                        var uri = clipData.GetItemAt(i).Uri;
                                        AddImage(Context.ContentResolver.GetUprightBitmap(uri), Context.ContentResolver.GetExifInterface(uri));
                                    }
                                }
                            }
                        }
                        // Runs for every result code of request 0, so the helper activity also
                        // closes on cancel. Only a pending permission request returns before it.
                        slaveActivity.Instance.Finish();
                    }
                };
                // The object is stored in the static Instances map under a random key that travels
                // in the "instance" extra; both handlers are attached before the activity is
                // started.
                var slaveActivityKey = Guid.NewGuid().ToString();
                SlaveActivity.Instances.Add(slaveActivityKey, slaveActivity);
                Intent startActivityIntent = new Intent();
                startActivityIntent.SetClass(this.Context, typeof(SlaveActivity));
                startActivityIntent.PutExtra("instance", slaveActivityKey);
                // Started from this view's Context; the chooser then runs from the helper, not
                // from the hosting activity.
                this.Context.StartActivity(startActivityIntent);
            };
            // Puts the add button at index 0 while no images exist, which also creates the first
            // row.
            PlaceGridItem(AddImageButton, mImageData.Count);
        }
        /// <summary>
        /// Runs its work on the UI thread of the activity obtained from Context, so it can be
        /// called from other threads; when called off that thread, the image is not yet in Images
        /// when this returns.
        /// </summary>
        public void AddImage(Bitmap bitmap, ExifInterface exifData = null)
        {
            Context.GetActivity().RunOnUiThread(() =>
            {
                // Added before any cell is placed, because PlaceGridItem sizes the rows from
                // mImageData.Count + 1.
                mImageData.Add((bitmap, exifData));
                var imageSelectorImageItem = new ImageSelectorImageItem(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                };
                // Only the preview is resized, while mImageData keeps the original bitmap. Width
                // is capped at 512 first, then height, keeping the aspect ratio: 2048x4096 becomes
                // 512x1024 and then 256x512.
                var preFormattedBitmap = bitmap;
                if (preFormattedBitmap.Width > 512)
                {
                    var dstWidth = 512;
                    var dstHeight = (Int32)((Double)preFormattedBitmap.Height / ((Double)preFormattedBitmap.Width / 512));
                    preFormattedBitmap = bitmap.Resize(dstWidth, dstHeight);
                }
                if (preFormattedBitmap.Height > 512)
                {
                    var dstHeight = 512;
                    var dstWidth = (Int32)((Double)preFormattedBitmap.Width / ((Double)preFormattedBitmap.Height / 512));
                    preFormattedBitmap = preFormattedBitmap.Resize(dstWidth, dstHeight);
                }
                imageSelectorImageItem.ImageView.SetImageBitmap(preFormattedBitmap);
                // Removal shifts every later cell back by one: from this image's index, each cell
                // is emptied and takes the view from the next cell, if any. With 3 columns and 3
                // images, removing index 1 moves image 2 to index 1 and the add button from 3 to
                // 2, leaving row 1 empty.
                imageSelectorImageItem.ImageButtonRemove.Click += (sender, eventArgs) =>
                {
                    // The loop runs to the count before removal, so its last step also moves the
                    // add button back one cell.
                    for (var i = Images.ToList().IndexOf(bitmap); i < mImageData.Count; i++)
                    {
                        var rowIndex = i / mColumnCount;
                        var columnIndex = i % mColumnCount;

                        var row = mRows[rowIndex];
                        row.Cells[columnIndex].RemoveAllViews();

                        var sourceRowIndex = (i + 1) / mColumnCount;
                        var sourceColumnIndex = (i + 1) % mColumnCount;
                        var sourceRow = mRows[sourceRowIndex];
                        if (sourceRow.Cells[sourceColumnIndex].EnumerateChildren().Any())
                        {
                            var sourceView = sourceRow.Cells[sourceColumnIndex].EnumerateChildren().First();
                            ((ViewGroup)sourceView.Parent).RemoveView(sourceView);
                            row.Cells[columnIndex].AddView(sourceView);
                        }
                    }
                    // Scans from the last row so removing a row does not shift the rows still to
                    // be checked.
                    for (Int32 i = mRows.Count - 1; i >= 0; i--)
                    {
                        if (mRows[i].Cells.All(x => x.ChildCount == 0))
                        {
                            RemoveView(mRows[i]);
                            mRows.Remove(mRows[i]);
                        }
                    }
                    // Removed only after the shift, which relies on the old count; every entry
                    // with this bitmap and EXIF pair is dropped.
                    mImageData.RemoveAll(x => x.image == bitmap && x.exifData == exifData);
                };
                // Placing the preview first empties the cell that held the add button, detaching
                // it so it can be added to the next cell.
                PlaceGridItem(imageSelectorImageItem, mImageData.Count - 1);
                PlaceGridItem(AddImageButton, mImageData.Count);
            });
        }
        /// <summary>
        /// Adds rows until Capacity covers every image plus the add button, then maps the index to
        /// row index / mColumnCount and column index % mColumnCount, replacing any view already in
        /// that cell. With 3 columns and 5 images, the 6 items need 2 rows, and index 5 lands in
        /// row 1, column 2.
        /// </summary>
        private void PlaceGridItem(View view, Int32 index)
        {
            var gridElementsCount = mImageData.Count + 1;
            while (gridElementsCount > Capacity)
            {
                var row = new Row(Context, mColumnCount)
                {
                    LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
                };
                mRows.Add(row);
                this.AddView(row);
            }
            var rowIndex = index / mColumnCount;
            var columnIndex = index % mColumnCount;

            var finalRow = mRows[rowIndex];
            finalRow.Cells[columnIndex].RemoveAllViews();
            finalRow.Cells[columnIndex].AddView(view);
        }

        /// <summary>
        /// One grid row of columnCount cells, each a LinearLayout that PlaceGridItem fills with one
        /// grid item.
        /// </summary>
        protected class Row : LinearLayout
        {
            public List<ViewGroup> Cells;

            public Row(Context context, Int32 columnCount) : base(context)
            {
                Orientation = Orientation.Horizontal;
                Cells = new List<ViewGroup>();
                this.ClipChildren = false;
                for (Int32 i = 0; i < columnCount; i++)
                {
                    var childLayout = new LinearLayout(this.Context)
                    {
                        LayoutParameters = new LayoutParams(this.Width / columnCount, LayoutParams.WrapContent, 1)
                    };
                    childLayout.ClipChildren = false;
                    this.AddView(childLayout);
                    this.Cells.Add(childLayout);
                }
            }
        }
        /// <summary>
        /// Square grid cell: after normal measuring, its height is forced to the measured width, so
        /// each item is as tall as its cell is wide.
        /// </summary>
        protected abstract class ImageSelectorGridItem : ConstraintLayout
        {
            public ImageSelectorGridItem(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            { }
            public ImageSelectorGridItem(Context context) : base(context)
            { }
            public ImageSelectorGridItem(Context context, IAttributeSet attrs) : base(context, attrs)
            { }
            public ImageSelectorGridItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
            { }

            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                var size = this.MeasuredWidth;
                SetMeasuredDimension(size, size);
            }
        }
        /// <summary>
        /// Add-button cell that inflates its layout into itself and draws a border background.
        /// </summary>
        protected class ImageSelectorAddImageButton : ImageSelectorGridItem
        {
            public ImageSelectorAddImageButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            { }
            public ImageSelectorAddImageButton(Context context) : base(context)
            {
                Initialize(context, null, 0, 0);
            }
            public ImageSelectorAddImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
            {
                Initialize(context, attrs, 0, 0);
            }
            public ImageSelectorAddImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
            {
                Initialize(context, attrs, defStyleAttr, 0);
            }
            private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            {
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.image_selector_add_image_button, this, true);
                this.SetBackgroundResource(Resource.Drawable.image_selector_add_button_border);
            }
        }
        /// <summary>
        /// Preview cell that inflates its layout and finds the image view and remove button by id;
        /// AddImage sets the bitmap and wires the remove click.
        /// </summary>
        protected class ImageSelectorImageItem : ImageSelectorGridItem
        {
            public ImageView ImageView { get; set; }
            public ImageButton ImageButtonRemove { get; set; }

            public ImageSelectorImageItem(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            { }
            public ImageSelectorImageItem(Context context) : base(context)
            {
                Initialize(context, null, 0, 0);
            }
            public ImageSelectorImageItem(Context context, IAttributeSet attrs) : base(context, attrs)
            {
                Initialize(context, attrs, 0, 0);
            }
            public ImageSelectorImageItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
            {
                Initialize(context, attrs, defStyleAttr, 0);
            }
            private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            {
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.image_selector_image_item, this, true);
                ClipChildren = false;
                this.ImageView = this.FindViewById<ImageView>(Resource.Id.ImageView);
                this.ImageButtonRemove = this.FindViewById<ImageButton>(Resource.Id.ImageButtonRemove);
            }
        }
    }
}
