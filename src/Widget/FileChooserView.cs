/*
 * Shows a tappable row with a label. Tapping opens the system content picker through a helper
 * SlaveActivity, then loads the chosen file. The click handler builds that helper and registers it
 * in SlaveActivity.Instances under a new Guid. It then starts the helper, passing the Guid as the
 * "instance" extra. When the helper's Create event fires, it launches an ACTION_GET_CONTENT
 * chooser filtered by the accept MIME pattern. The result handler reads the file's type, display
 * name and full contents into the public properties, updates the label, raises FileChosen and
 * finishes the helper.
 */
namespace Universal.Android.Widget
{
    using System;
    using System.IO;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Database;
    using global::Android.Graphics;
    using global::Android.Net;
    using global::Android.OS;
    using global::Android.Provider;
    using global::Android.Support.V4.Content;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Universal.Common;
    using Universal.Common.Extensions;
    using Universal.Android.App;
    using Universal.Android.Extensions;
    using Uri = global::Android.Net.Uri;

    /// <summary>
    /// FileUri, FileName, FileMediaType and FileBytes describe the most recent pick. They are set
    /// only from the picker result, and each pick overwrites them.
    /// </summary>
    public class FileChooserView : LinearLayout
    {
        #region Events

        public event EventHandler<FileChosenEventArgs> FileChosen;

        #endregion

        #region Properties

        public TextView TextView { get; protected set; }

        public ImageButton ImageButton { get; protected set; }

        public Uri FileUri { get; protected set; }

        public String FileName { get; protected set; }
        
        public MediaType FileMediaType { get; protected set; }

        /// <summary>
        /// Holds the whole file in memory, so its size grows with the chosen file.
        /// </summary>
        public Byte[] FileBytes { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java peer. It skips Initialize, so
        /// TextView and ImageButton stay null and no click handler is attached.
        /// </summary>
        public FileChooserView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            // Do Nothing
        }

        public FileChooserView(Context context) : base(context)
        {
            // Initialize
            this.Initialize(context, null, 0, 0);
        }

        public FileChooserView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Initialize
            this.Initialize(context, attrs, 0, 0);
        }

        public FileChooserView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            // Initialize
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public FileChooserView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            // Initialize
            this.Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        #endregion

        #region Initialize Function

        /// <summary>
        /// defStyleAttr and defStyleRes are not used when reading attributes. The defaults here
        /// apply when no attribute set is given.
        /// </summary>
        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Initialize Constants
            String lAccept = "*/*";
            // Default label size is 14 sp, converted to pixels, so it can be applied in Px like an
            // XML dimension.
            Int32  lTextSize = (Int32)this.Context.ConvertScaleIndependentPixelsToPixels(14);
            // 0 means no color resource was given. It is mapped to black below, since 0 is never a
            // valid resource id.
            Int32  lTextColor = 0;
            String lText = "Choose a file...";

            // Is there an attrubute set?
            if (attrs != null)
            {
                // Initialize
                var lTypedArray = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.FileChooserView);

                // Accept
                lAccept = lTypedArray.GetString(Resource.Styleable.FileChooserView_accept) ?? "*/*";

                // TextSize
                lTextSize = lTypedArray.GetDimensionPixelSize(Resource.Styleable.FileChooserView_android_textSize, (Int32)this.Context.ConvertScaleIndependentPixelsToPixels(14));

                // TextColor
                lTextColor = lTypedArray.GetResourceId(Resource.Styleable.FileChooserView_android_textColor, 0);

                // Text
                lText = lTypedArray.GetString(Resource.Styleable.FileChooserView_android_text);
                // An empty or missing android:text falls back to the same placeholder as the
                // no-attributes case.
                if (lText.IsNullOrEmpty()) lText = "Choose a file...";

                // Recycle
                lTypedArray.Recycle();
            }

            // Check Color
            Color lTextColorObject = (lTextColor == 0 ? Color.Black : new Color(ContextCompat.GetColor(this.Context, lTextColor)));
            
            // Inflate Layout
            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.file_chooser_view, this, true);

            // Set Background
            this.SetBackgroundResource(Resource.Drawable.file_chooser_view_background);

            // Set Views
            this.TextView = this.FindViewByType<TextView>();
            // The inflated layout is searched by view type, not by id.
            this.ImageButton = this.FindViewByType<ImageButton>();

            // Modify Views
            this.TextView.SetTextSize(global::Android.Util.ComplexUnitType.Px, lTextSize);
            // The color is already resolved to a Color, so no resource lookup happens here.
            this.TextView.SetTextColor(lTextColorObject);
            this.TextView.Text = lText;

            // Attach Events
            this.Click += (sender, eventArgs) =>
            {
                // Hook Up Intent
                var lSlaveActivity = new SlaveActivity();
                // The picker is started from the helper activity's own instance, so its result
                // comes back through that helper's ActivityResult event.
                lSlaveActivity.Create += (savedInstanceState) =>
                {
                    // Prepare Intent
                    Intent lContentIntent = new Intent(Intent.ActionGetContent);
                    lContentIntent.AddCategory(Intent.CategoryOpenable);
                    lContentIntent.SetType(lAccept);

                    // Start Activity
                    lSlaveActivity.Instance.StartActivityForResult(lContentIntent, 0);
                };
                // Request code 0 matches the one used in StartActivityForResult above. If the
                // result is not Ok, the properties keep their earlier values and FileChosen still
                // fires with them.
                lSlaveActivity.ActivityResult += (requestCode, resultCode, data) =>
                {
                    // Requested Activity?
                    if (requestCode == 0)
                    {
                        // Chosen?
                        if (resultCode == Result.Ok)
                        {
                            // Initialize Constants
                            var lUri = data.Data;

                            // Set Fields
                            this.FileUri = lUri;

                            // Is Local?
                            if (lUri.Scheme.Equals("content", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Local Media Type And Name
                                this.FileMediaType = new MediaType(lSlaveActivity.Instance.ContentResolver.GetType(lUri));
                                // The provider's display name, as the address may end in an id
                                ICursor lCursor = lSlaveActivity.Instance.ContentResolver.Query(lUri, new[] { OpenableColumns.DisplayName }, null, null, null);
                                this.FileName = lCursor != null && lCursor.MoveToFirst() ? lCursor.GetString(0) : System.IO.Path.GetFileName(lUri.ToString());
                                // The cursor is closed after reading, and the null-conditional
                                // skips this when the query returned null.
                                lCursor?.Close();
                                this.TextView.Text = this.FileName;

                                // Local Bytes
                                using (Stream lInputStream = lSlaveActivity.Instance.ContentResolver.OpenInputStream(lUri))
                                using (MemoryStream lMemoryStream = new MemoryStream())
                                {
                                    // Reads the stream to its end into memory. Both streams are
                                    // disposed by the using blocks even if the copy throws.
                                    lInputStream.CopyTo(lMemoryStream);
                                    this.FileBytes = lMemoryStream.ToArray();
                                }
                            }

                            // Not Local
                            else
                            {
                                // Set Properties
                                this.FileMediaType = null;
                                // For a non-content scheme, only FileUri keeps the pick. Name,
                                // type and bytes are cleared, and the label goes blank.
                                this.FileName = null;
                                this.TextView.Text = String.Empty;
                                this.FileBytes = null;
                            }
                        }
                        
                        // Call File Chosen Event Handler
                        this.FileChosen?.Invoke(this, new FileChosenEventArgs(this.FileUri, this.FileName, this.FileMediaType, this.FileBytes));

                        // Finish Activity
                        lSlaveActivity.Instance.Finish();
                    }
                };

                // Generate Guid For Instance
                String lGuid = Guid.NewGuid().ToString();
                // The Guid is the only link between this handler and the started activity, which
                // receives it through the "instance" extra.
                SlaveActivity.Instances.Add(lGuid, lSlaveActivity);

                // Start Slave Activity
                Intent lIntent = new Intent();
                // Starts the helper as an explicit activity from this view's Context. Its Create
                // handler then opens the picker.
                lIntent.SetClass(this.Context, typeof(SlaveActivity));
                lIntent.PutExtra("instance", lGuid);
                this.Context.StartActivity(lIntent);
            };
        }

        #endregion

        #region FileChosenEventArgs Event Class

        /// <summary>
        /// Carries a copy of the four file properties as they were when FileChosen was raised.
        /// </summary>
        public class FileChosenEventArgs : EventArgs
        {
            #region Properties

            public Uri Uri { get; set; }

            public String Name { get; protected set; }

            public MediaType MediaType { get; protected set; }

            public Byte[] Bytes { get; protected set; }

            #endregion

            #region Constructors

            public FileChosenEventArgs(Uri uri, String name, MediaType mediaType, Byte[] bytes)
            {
                this.Uri = uri;
                this.Name = name;
                this.MediaType = mediaType;
                this.Bytes = bytes;
            }

            #endregion
        }

        #endregion
    }
}
