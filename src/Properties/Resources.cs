/*
 * Gives typed static access to images embedded in the assembly's resources. One ResourceManager is
 * created on first use and cached in a static field. Each image property asks it for an object by
 * name, passing the Culture value so localized resources can be picked, and casts the result to
 * Bitmap.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Norronex_App.Properties
{
    [DebuggerNonUserCode()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only on the first call; later calls reuse the cached
                // instance.
                if ((Norronex_App.Properties.Resources.resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Norronex_App.Properties.Resources", typeof(Norronex_App.Properties.Resources).Assembly);
                    Norronex_App.Properties.Resources.resourceMan = temp;
                }
                return Norronex_App.Properties.Resources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Norronex_App.Properties.Resources.resourceCulture;
            }
            // Left null by default, in which case GetObject uses the thread's current UI culture.
            set
            {
                Norronex_App.Properties.Resources.resourceCulture = value;
            }
        }

        internal static Bitmap Disconnected
        {
            get
            {
                object obj = Norronex_App.Properties.Resources.ResourceManager.GetObject("Disconnected", Norronex_App.Properties.Resources.resourceCulture);
                // GetObject returns null for a missing name, so the cast yields null rather than
                // throwing.
                return (Bitmap)(obj);
            }
        }

        internal static Bitmap Load
        {
            get
            {
                object obj = Norronex_App.Properties.Resources.ResourceManager.GetObject("Load", Norronex_App.Properties.Resources.resourceCulture);
                return (Bitmap)(obj);
            }
        }
    }
}
