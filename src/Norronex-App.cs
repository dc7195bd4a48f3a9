/*
 * Loads numbered interface texts from a language file next to the assembly and hands them out by
 * number, falling back to built-in default texts, and animates a filmstrip bitmap inside a
 * control. Txt.init must run before S returns any loaded text. AnimateCtl slices one horizontal
 * strip into equal-width frames and draws them in turn from a background thread until stopped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using PocketOutlook = Microsoft.WindowsMobile.PocketOutlook;

namespace Norronex_App
{
    internal class Txt
    {
        private static string startupPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        private static string sprachdatei = startupPath + @"\lang\language.ini";
        /// <summary>
        /// Highest text number found in the file; -1 means nothing is loaded, so every S call
        /// returns its default text.
        /// </summary>
        private static int verfügbar = -1;

        private static string[] texte;

        public static String SprachDatei
        {
            get { return sprachdatei; }
        }

        /// <summary>
        /// Reads the file in two passes: the first finds the highest number to size the array, the
        /// second fills it. Lines of three or more characters not starting with ';' must look like
        /// "number=text". Any failure, such as a missing file or a line without '=' or a numeric
        /// key, resets verfügbar to -1.
        /// </summary>
        public static void init()
        {
            try
            {
                System.IO.StreamReader sr = new StreamReader(sprachdatei, Encoding.Default);
                String text = sr.ReadToEnd();
                sr.Close();
                text = text.Replace("\r", "");
                foreach (string s in text.Split('\n'))
                {
                    if (s.Length > 2 && s.Substring(0, 1) != ";")
                    {
                        int pos = s.IndexOf("=");
                        int nr = Convert.ToInt32(s.Substring(0, pos));
                        if (nr > verfügbar)
                            verfügbar = nr;
                    }
                }
                texte = new String[verfügbar + 1];
                foreach (string s in text.Split('\n'))
                {
                    if (s.Length > 2 && s.Substring(0, 1) != ";")
                    {
                        int pos = s.IndexOf("=");
                        int nr = Convert.ToInt32(s.Substring(0, pos));
                        texte[nr] = s.Substring(pos + 1);
                        // A literal backslash-n in the file becomes a real line break, so "A\nB"
                        // shows on two lines.
                        texte[nr] = texte[nr].Replace(@"\n", "\n");
                    }
                }
            }
            catch (Exception )
            {
                verfügbar = -1;
            }
        }

        /// <summary>
        /// Gives the loaded text only when the id is within the loaded range and its entry is
        /// non-empty; numbers absent from the file stay null and fall back to defaulttext.
        /// </summary>
        public static string S(int id, string defaulttext)
        {
            if (id <= verfügbar)
            {
                if (texte[id] != null && texte[id] != "")
                    return texte[id];
                else
                    return defaulttext;
            }
            else
                return defaulttext;
        }

        /// <summary>
        /// The {1} placeholder is replaced in whichever text is chosen, so "Datei {1}" with "a.txt"
        /// gives "Datei a.txt".
        /// </summary>
        public static string S(int id, string defaulttext, string param1)
        {
            if (id <= verfügbar)
            {
                if (texte[id] != null && texte[id] != "")
                    return texte[id].Replace("{1}", param1);
                else
                    return defaulttext.Replace("{1}", param1);
            }
            else
                return defaulttext.Replace("{1}", param1);
        }

        public static string S(int id, string defaulttext, int param1)
        {
            return S(id, defaulttext, param1.ToString());
        }
    }

    internal class AnimateCtl : Control
    {
        Graphics graphics;
        Thread timer;
        Bitmap bitmap;
        int frameWidth;
        int frameHeight;
        int frameCount;
        int currentFrame;
        int delay;
        bool ende;

        public AnimateCtl()
        {
            // One Graphics is created here and later used from the animation thread.
            graphics = CreateGraphics();
            // The thread is created once here and started by StartAnimation.
            timer = new Thread(new ThreadStart(timerRun));
        }

        public Bitmap Bitmap
        {
            get { return bitmap; }
        }

        private void Draw(int iframe)
        {
            // The rectangle selects the frame's area in the strip, drawn at the control's
            // top-left; frame 2 of 50-pixel frames starts at x = 100.
            int pos = iframe * frameWidth;
            Rectangle destRect = new Rectangle(pos, 0, frameWidth, frameHeight);
            graphics.DrawImage(bitmap, 0, 0, destRect, GraphicsUnit.Pixel);
        }

        public void StartAnimation(Bitmap bild, int bildBreite, int DelayInterval)
        {
            bitmap = bild;
            frameWidth = bildBreite;
            currentFrame = 0;
            // Integer division: a 310-pixel strip with 50-pixel frames gives 6 frames, and the
            // last 10 pixels are never shown.
            frameCount = bitmap.Width / frameWidth;
            frameHeight = bitmap.Height;
            Size = new Size(frameWidth, frameHeight);
            delay = DelayInterval;
            ende = false;
            timer.Start();
        }

        public void StopAnimation()
        {
            // Setting ende ends the loop; Abort also interrupts a pending Sleep, and any exception
            // it raises is ignored.
            ende = true;
            try
            {
                timer.Abort();
            }
            catch
            {
            }
        }

        private void timerRun()
        {
            while (!ende)
            {
                DrawFrame();
                Thread.Sleep(delay);
            }
        }

        private void DrawFrame()
        {
            // Advances before drawing, so with 6 frames the first one shown is frame 1, then 2 to
            // 5, then back to 0.
            if (currentFrame < frameCount - 1)
                ++currentFrame;
            else
                currentFrame = 0;
            Draw(currentFrame);
        }
    }
}
