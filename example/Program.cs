/*
 * Loads the picture named by the first argument, scales, sharpens, borders and feathers it in that
 * order, saves it to the second argument, and prints its size before and after; returns 2 on a
 * wrong argument count, otherwise 0.
 */
using System;
using System.Drawing;
using alteLor.PhotoController;

namespace alteLor.PhotoController.Example
{
    /// <summary>
    /// Turns a picture into a smaller, sharpened one with a border, feathered into white, and saves
    /// it as JPEG: PhotoControllerExample.exe in.png out.jpg
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: PhotoControllerExample.exe <input picture> <output.jpg>");
                return 2;
            }
            using (Controller controller = new Controller(args[0]))
            {
                Console.WriteLine("before: {0}x{1}", controller.Width, controller.Height);
                controller.Scale(400, 400);
                controller.Filter(new Filters(FilterStyle.Sharpen));
                controller.SetBorder(new Borders(PhotoBorderStyle.Weave));
                // The mask is sized from Width and Height read after Scale and SetBorder, so it
                // matches the picture as it stands here.
                using (FeatherBuilder builder = new FeatherBuilder(controller.Width, controller.Height))
                {
                    builder.BackgroundColor = Color.White;
                    builder.Band = 24;
                    // The ellipse is inset 24 pixels on each side; for a 400 by 400 picture it
                    // runs from 24 to 376.
                    builder.BuildEllipseMask(24, 24, controller.Width - 48, controller.Height - 48);
                    controller.Feather(builder);
                }
                controller.Save(args[1]);
                Console.WriteLine("after: {0}x{1}", controller.Width, controller.Height);
            }
            return 0;
        }
    }
}
