namespace Universal.Android.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    using global::Android;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Database;
    using global::Android.Net;
    using global::Android.OS;
    using global::Android.Provider;
    using global::Android.Speech.Tts;
    using global::Android.Util;

    using Java.IO;
    using Java.Lang;

    using Universal.Android.Tts;

    using Uri = global::Android.Net.Uri;

    /// <summary>
    /// Context helpers for notification channels, speech, unit conversion, URI-to-path resolution,
    /// media scanning and broadcast receiver registration.
    /// </summary>
    public static class ContextExtensions
    {
        /// <summary>
        /// Create a notification channel
        /// </summary>
        /// <param name="Context">Context instance that will be used to create notification channel</param>
        /// <param name="id">Channel ID</param>
        /// <param name="name">Channel name</param>
        /// <param name="description">Channel description</param>
        /// <param name="importance">Notification importance</param>
        public static void CreateNotificationChannel(this Context Context, string id, string name, string description = null, NotificationImportance importance = NotificationImportance.Default)
        {
            // Channels exist only on API 26 (O) and later. On older versions this does nothing.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationManager = (NotificationManager)Context.GetSystemService(Context.NotificationService);

                // The name is wrapped in Java.Lang.String because this binding takes an
                // ICharSequence.
                var channel = new NotificationChannel(id, new Java.Lang.String(name), importance);

                // A null description leaves the channel without one.
                if (description != null)
                {
                    channel.Description = description;
                }

                notificationManager.CreateNotificationChannel(channel);
            }
        }

        /// <summary>
        /// Create a TextToSpeech instance. Should be called on the main [UI] thread.
        /// </summary>
        /// <param name="Context">Context instance that will be used to create the TextToSpeech instance.</param>
        /// <returns>Task yielding a TextToSpeech instance</returns>
        public static async Task<TextToSpeech> CreateTextToSpeechAsync(this Context Context)
        {
            return await CreateTextToSpeechAsync(Context, default(CancellationToken));
        }

        /// <summary>
        /// Create a TextToSpeech instance. Should be called on the main [UI] thread.
        /// </summary>
        /// <param name="Context">Context instance that will be used to create the TextToSpeech instance.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Task yielding a TextToSpeech instance</returns>
        public static async Task<TextToSpeech> CreateTextToSpeechAsync(this Context Context, CancellationToken cancellationToken)
        {
            // The token is checked only once, before starting. It is not observed while waiting
            // for engine init.
            cancellationToken.ThrowIfCancellationRequested();

            var tcs = new TaskCompletionSource<global::Android.Speech.Tts.OperationResult>();

            // Create the OnInitListener for TextToSpeech
            var onInitListener = new OnInitListener();
            // Init completes the task. If Init fired a second time, SetResult would throw.
            onInitListener.Init += (OperationResult opResult) =>
            {
                // pass back to the Task
                tcs.SetResult(opResult);
            };

            // Create the TextToSpeech instance
            TextToSpeech textToSpeech = new TextToSpeech(Context, onInitListener);

            // Wait for result
            var result = await tcs.Task;

            // Any result other than Success shuts the engine down and throws a bare Exception with no
            // message.
            if (result == OperationResult.Success)
            {
                return textToSpeech;
            }
            else
            {
                textToSpeech.Shutdown();
                throw new System.Exception();
            }
        }

        /// <summary>
        /// Convert display pixels to their device independent pixel equivalents.
        /// </summary>
        /// <param name="Context">Context and that will be used for the conversion.</param>
        /// <param name="displayPixels">Display pixels to convert to device independent pixels.</param>
        /// <returns>Device independent pixel equivalent of the provided display pixels.</returns>
        public static float ConvertDisplayPixelsToPixels(this Context Context, int displayPixels)
        {
            // Multiplies by Density. For example, 10 at density 2.0 gives 20.
            return displayPixels * Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Convert scale independent pixels to their device independent pixel equivalents.
        /// </summary>
        /// <param name="Context">Context and that will be used for the conversion.</param>
        /// <param name="scaleIndependentPixels">Scale independent pixels to convert to device independent pixels.</param>
        /// <returns>Device independent pixel equivalent of the provided scale independent pixels.</returns>
        public static float ConvertScaleIndependentPixelsToPixels(this Context Context, int scaleIndependentPixels)
        {
            // Applies the Sp unit, which uses ScaledDensity, so the user's font scale affects the
            // result. For example, 10 at scaled density 2.4 gives 24.
            return TypedValue.ApplyDimension(ComplexUnitType.Sp, scaleIndependentPixels, Context.Resources.DisplayMetrics);
        }

        /// <summary>
        /// Convert device independent pixels to their display pixel equivalents.
        /// </summary>
        /// <param name="Context">Context and that will be used for the conversion.</param>
        /// <param name="pixels">Device independent pixels to convert to display pixels.</param>
        /// <returns>Display pixel equivalent of the provided device independent pixels.</returns>
        public static float ConvertPixelsToDisplayPixels(this Context Context, int pixels)
        {
            // Divides by Density. For example, 30 at density 1.5 gives 20.
            return pixels / Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Convert device independent pixels to their scale independent pixel equivalents.
        /// </summary>
        /// <param name="Context">Context and that will be used for the conversion.</param>
        /// <param name="pixels">Device independent pixels to convert to scale independent pixels.</param>
        /// <returns>Scale independent pixel equivalent of the provided device independent pixels.</returns>
        public static float ConvertPixelsToScaleIndependentPixels(this Context Context, int pixels)
        {
            // Divides by ScaledDensity, so the font scale setting changes the result. For example,
            // 36 at 2.4 gives 15.
            return pixels / Context.Resources.DisplayMetrics.ScaledDensity;
        }

        /// <summary>
        /// Get the Activity from a given Context
        /// </summary>
        /// <param name="Context">Context to pull activity from</param>
        /// <returns>Activity or null</returns>
        public static Activity GetActivity(this Context Context)
        {
            // A null context gives null.
            if (Context == null)
            {
                return null;
            }
            else if (Context is Activity)
            {
                return (Activity)Context;
            }
            else if (Context is ContextWrapper)
            {
                // Unwraps ContextWrapper layers recursively until an Activity is found. A chain
                // that ends in a context that is not a wrapper yields null.
                return ((ContextWrapper)Context).BaseContext.GetActivity();
            }

            return null;
        }

        /// <summary>
        /// Get File instase from Content Uri
        /// </summary>
        /// <param name="Context">Context to use for access</param>
        /// <param name="uri">URI path</param>
        /// <returns>File instance or null</returns>
        public static File GetFile(this Context Context, Uri uri)
        {
            if (uri != null)
            {
                string path = Context.GetPath(uri);

                // GetPath can return a remote address. http and https results are rejected, so
                // only local paths become a File.
                if (path != null && !path.StartsWith("http://", global::System.StringComparison.OrdinalIgnoreCase) &&
                        !path.StartsWith("https://", global::System.StringComparison.OrdinalIgnoreCase))
                {
                    return new File(path);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the permissions specified in the manifest
        /// </summary>
        /// <param name="Context">Context to get permissions from</param>
        /// <returns>Enumeration of permissions as strings</returns>
        public static IEnumerable<string> GetManifestPermissions(this Context Context)
        {
            // Lists the uses-permission entries. The list is empty when the manifest requests
            // none.
            var packageInfo = Context.PackageManager.GetPackageInfo(Context.PackageName, PackageInfoFlags.Permissions);

            var result = new List<string>();

            if (packageInfo != null && packageInfo.RequestedPermissions != null)
            {
                result.AddRange(packageInfo.RequestedPermissions);
            }

            return result;
        }

        /// <summary>
        /// Get path on filesystem to an Android URI
        /// </summary>
        /// <param name="Context">Context to get path from</param>
        /// <param name="uri">URI to get path to</param>
        /// <returns>String representing the path</returns>
        public static string GetPath(this Context Context, Uri uri)
        {
            // Query the data column of a content URI
            string GetDataColumn(Uri dataUri, string selection, string[] selectionArgs)
            {
                ICursor cursor = null;
                // Only the "_data" column is read, and only from the first row.
                string column = "_data";
                string[] projection = new string[]
                {
                    column
                };

                try
                {
                    cursor = Context.ContentResolver.Query(dataUri, projection, selection, selectionArgs, null);

                    if (cursor != null && cursor.MoveToFirst())
                    {
                        int columnIndex = cursor.GetColumnIndexOrThrow(column);
                        return cursor.GetString(columnIndex);
                    }
                }
                finally
                {
                    // The cursor is closed on every path, including when GetColumnIndexOrThrow
                    // throws.
                    if (cursor != null)
                    {
                        cursor.Close();
                    }
                }

                return null;
            }

            // Storage-access document URIs (API 19+) carry IDs that are specific to their
            // provider. A document URI from an authority not listed below falls through and
            // returns null.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(Context, uri))
            {
                if ("com.android.externalstorage.documents".Equals(uri.Authority))
                {
                    // ExternalStorageProvider
                    var docId = DocumentsContract.GetDocumentId(uri);
                    // IDs look like "primary:DCIM/a.jpg": the volume comes before the colon, and
                    // the path relative to the storage root comes after it. Only the primary
                    // volume is resolved. An ID with no colon makes split[1] throw.
                    var split = docId.Split(":".ToCharArray());
                    var type = split[0];

                    if ("primary".Equals(type, global::System.StringComparison.OrdinalIgnoreCase))
                    {
                        // For example, "primary:DCIM/a.jpg" becomes the external storage directory
                        // + "/DCIM/a.jpg".
                        return global::Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                    }
                }
                else if (uri.Authority.Equals("com.android.providers.downloads.documents"))
                {
                    // DownloadsProvider
                    var id = DocumentsContract.GetDocumentId(uri);
                    // The document ID is parsed as a long row ID and appended to the public
                    // downloads URI. A non-numeric ID, such as the prefixed IDs of newer versions,
                    // gives null.
                    if (!long.TryParse(id, out long rowId))
                    {
                        return null;
                    }

                    var contentUri = ContentUris.WithAppendedId(Uri.Parse("content://downloads/public_downloads"), rowId);

                    return GetDataColumn(contentUri, null, null);
                }
                else if (uri.Authority.Equals("com.android.providers.media.documents"))
                {
                    // MediaProvider
                    var docId = DocumentsContract.GetDocumentId(uri);
                    // IDs look like "image:42". The type picks the MediaStore table, and the
                    // number after the colon is matched against _id. An unknown type leaves
                    // contentUri null and gives null.
                    var split = docId.Split(":".ToCharArray());
                    var type = split[0];

                    Uri contentUri = null;

                    if ("image".Equals(type))
                    {
                        contentUri = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = MediaStore.Audio.Media.ExternalContentUri;
                    }

                    // The ID is bound as a selection argument rather than placed in the selection
                    // text.
                    var selection = "_id=?";
                    var selectionArgs = new string[]
                    {
                        split[1]
                    };

                    return contentUri == null ? null : GetDataColumn(contentUri, selection, selectionArgs);
                }
            }
            else
            {
                // Content URIs that are not documents have their "_data" column queried directly.
                // For the photos provider, the last path segment is returned as is.
                if (uri.Scheme.Equals("content", global::System.StringComparison.OrdinalIgnoreCase))
                {
                    // Return the remote address
                    if (uri.Authority.Equals("com.google.android.apps.photos.content"))
                    {
                        return uri.LastPathSegment;
                    }

                    return GetDataColumn(uri, null, null);
                }
                else if (uri.Scheme.Equals("file", global::System.StringComparison.OrdinalIgnoreCase))
                {
                    // file URIs carry the path directly.
                    return uri.Path;
                }
            }

            // Other schemes give null.
            return null;
        }

        /// <summary>
        /// Force the Android MediaScanner to scan the file at given path
        /// </summary>
        /// <param name="Context">Context instance to use for action</param>
        /// <param name="file">File to scan</param>
        public static void ForceMediaScan(this Context Context, File file)
        {
            // this force MediaScanner to scan the file so that when M i.e 6.0 comes, to grant read permission
            // will not be the reason for the image to crash because otherwise MediaScanner scans the image when it is captured
            // but M onwards query/read permissions have changed so we need to force MediaStore scan the required file for M and above.
            Intent intent = new Intent(Intent.ActionMediaScannerScanFile);
            Uri fileUri = Uri.FromFile(file);
            intent.SetData(fileUri);
            Context.SendBroadcast(intent);
        }

        /// <summary>
        /// Get primary Android ID as a string if one exists
        /// </summary>
        /// <param name="Context">Context to retrieve ID from</param>
        /// <returns>String representing Android ID</returns>
        public static string GetAndroidId(this Context Context)
        {
            // Returns the Settings.Secure value as is, which can be null.
            return Settings.Secure.GetString(Context.ContentResolver, Settings.Secure.AndroidId);
        }

        /// <summary>
        /// Register / unregister by iterating over all re/unregisterable members of a supplied context.
        /// </summary>
        /// <param name="Context">Context instance to iterate.</param>
        /// <param name="bindingFlags">BindingFlags to use.</param>
        public static void RegisterBroadcastReceivers(this Context Context, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
        {
            // Fields
            var fields = Context.GetType().GetFields(bindingFlags);
            var registered = new HashSet<IBroadcastReceiverRegistrar>(ReferenceEqualityComparer.Instance);

            // Reflection over the runtime type registers every non-null field, then every non-null
            // property, assignable to IBroadcastReceiverRegistrar. Default flags include
            // non-public instance members. Each object is registered once: an auto-property and its
            // backing field hold the same one.
            foreach (var field in fields)
            {
                if (typeof(IBroadcastReceiverRegistrar).IsAssignableFrom(field.FieldType))
                {
                    var registerable = (IBroadcastReceiverRegistrar)field.GetValue(Context);

                    if (registerable != null && registered.Add(registerable))
                    {
                        registerable.RegisterReceiver();
                    }
                }
            }

            // Properties
            var properties = Context.GetType().GetProperties(bindingFlags);

            foreach (var property in properties)
            {
                if (typeof(IBroadcastReceiverRegistrar).IsAssignableFrom(property.PropertyType))
                {
                    // This runs each matching property getter. A getter that throws stops the
                    // loop, and members after it stay unregistered.
                    var registerable = (IBroadcastReceiverRegistrar)property.GetValue(Context);

                    if (registerable != null && registered.Add(registerable))
                    {
                        registerable.RegisterReceiver();
                    }
                }
            }
        }

        /// <summary>
        /// Register / unregister by iterating over all re/unregisterable members of a supplied context.
        /// </summary>
        /// <param name="Context">Context instance to iterate.</param>
        /// <param name="bindingFlags">BindingFlags to use.</param>
        public static void UnregisterBroadcastReceivers(this Context Context, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
        {
            // Properties
            var properties = Context.GetType().GetProperties(bindingFlags);
            var unregistered = new HashSet<IBroadcastReceiverRegistrar>(ReferenceEqualityComparer.Instance);

            // Unregisters in mirror order: properties reversed first, then fields reversed,
            // undoing the registration order.
            foreach (var property in properties.Reverse())
            {
                if (typeof(IBroadcastReceiverRegistrar).IsAssignableFrom(property.PropertyType))
                {
                    var registerable = (IBroadcastReceiverRegistrar)property.GetValue(Context);

                    if (registerable != null && unregistered.Add(registerable))
                    {
                        registerable.UnregisterReceiver();
                    }
                }
            }

            // Fields
            var fields = Context.GetType().GetFields(bindingFlags);

            foreach (var field in fields.Reverse())
            {
                if (typeof(IBroadcastReceiverRegistrar).IsAssignableFrom(field.FieldType))
                {
                    var registerable = (IBroadcastReceiverRegistrar)field.GetValue(Context);

                    if (registerable != null && unregistered.Add(registerable))
                    {
                        registerable.UnregisterReceiver();
                    }
                }
            }
        }
    }
}
