/*
 * Wraps one GDI+ image in an editor that keeps a working image and an untouched copy taken at load
 * time. Loading from an Image, a file or a Stream releases any earlier pair, records the pixel
 * format and runs InitBitmap, which can fix a missing resolution and can stamp text. Most edits
 * build a new bitmap with the working image's resolution and pixel-format rule, then draw or
 * filter into it using the five stored Graphics settings. The result becomes the working image,
 * and the caller gets a clone. Reset copies the untouched image back, and Save either writes to a
 * file or re-encodes in memory and adopts the result.
 */
namespace alteLor.PhotoController
{
	
	using System;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	/// <summary>
	/// Owns two images: the working one, which edits replace, and the load-time copy, which Reset
	/// restores. Dispose releases both. Methods that return an Image hand out clones, but the Image
	/// property hands out the working object itself.
	/// </summary>
	public sealed class Controller: IDisposable
	{
		/// <summary>
		/// This flag is static, so every Controller in the process shares it. Any load or Reset
		/// clears it, and InitBitmap sets it after stamping, so no further stamp happens until the
		/// next load or Reset.
		/// </summary>
		private static bool writeCopyright=false;
		#region Fields
		/// <summary>
		/// 是否已经释放
		/// </summary>
		private bool disposed=false;
	    /// <summary> 
		/// 记录旧图片
		/// </summary>
		private Image oldImage=null;
		/// <summary>
		/// 记录最原始的图片（和oldImage一样）
		/// </summary>
		private Image _oldImage=null;
		/// <summary>
		/// 记录原始图片的PixelFormat
		/// </summary>
		private PixelFormat oldPixelFormat;
		/// <summary>
		/// 记录内插值过程中所用的算法
		/// </summary>
		private InterpolationMode _InterpolationMode=InterpolationMode.HighQualityBilinear;
		/// <summary>
		/// 记录抗拒齿过程使用的算法（具体看  .NET  文档）
		/// </summary>
		private SmoothingMode _SmoothingMode=SmoothingMode.Default;
		/// <summary>
		/// 记录图像合成模式（具体看  .NET  文档）
		/// </summary>
		private CompositingMode _CompositingMode=CompositingMode.SourceOver;
		/// <summary>
		/// 记录图像合成品质（具体看  .NET  文档）
		/// </summary>
		private CompositingQuality _CompositingQuality=CompositingQuality.HighQuality;
		/// <summary>
		/// 记录像素边界偏移模式
		/// </summary>
		private PixelOffsetMode _PixelOffsetMode=PixelOffsetMode.HighQuality;
		#endregion 

		#region Properties

		/// <summary>
		/// 获取图片的宽度
		/// </summary>
		public int Width
		{
			// Throws PhotoControllerException when no image is loaded, for example after the
			// parameterless constructor. Resize(float), Rotate, CanvasSize and InitBitmap read the
			// size through this property, so they get the same check.
			get
			{
				checkDispose();
				if (oldImage==null)
				{
					throw new PhotoControllerException("There is no loaded Image ");
				}
				return oldImage.Width;
			}
		}
		/// <summary>
		/// 获取图片的高度
		/// </summary>
		public int Height
		{
			get
			{
				checkDispose();
				if (oldImage==null)
				{
					throw new PhotoControllerException("There is no loaded Image ");
				}
				return oldImage.Height;
			}
		}

		/// <summary>
		/// 图片
		/// </summary>
		public Image Image
		{
			get
			{
				checkDispose();
				// Returns the working object, not a clone, and returns null when nothing is
				// loaded. Rotate at 90, 180 or 270 and Flip change this same object in place.
				// Other edits swap in a new object and leave an earlier reference pointing at the
				// previous one.
				return oldImage;
			}
		}

		/// <summary>
		/// 获取或设置内插补过程使用的算法
		/// </summary>
		public InterpolationMode InterpolationMode
		{
			// This and the four settings below are only stored. InitGraphics copies them onto each
			// new Graphics, so a change affects only edits made after it.
			get{return _InterpolationMode;}
			set{_InterpolationMode=value;}
		}

		/// <summary>
		/// 获取或设置抗拒齿过程使用的算法
		/// </summary>
		public SmoothingMode SmoothingMode
		{
			get{return _SmoothingMode;}
			set{_SmoothingMode=value;}
		}

		/// <summary>
		/// 获取或设置图像合成模式
		/// </summary>
		public CompositingMode CompositingMode
		{
			get{return _CompositingMode;}
			set{_CompositingMode=value;}
		}

		/// <summary>
		/// 获取或设置图像合成品质
		/// </summary>
		public CompositingQuality CompositingQuality
		{
			get{return _CompositingQuality;}
			set{_CompositingQuality=value;}
		}

		/// <summary>
		/// 获取或设置像素边界偏移模式
		/// </summary>
		public PixelOffsetMode PixelOffsetMode
		{
			get{return _PixelOffsetMode;}
			set{_PixelOffsetMode=value;}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// 使用Image体创建Controller对象
		/// </summary>
		/// <param name="image"> Image体</param>
		public Controller(Image image)
		{
			// Null is rejected here, so it surfaces as ArgumentNullException rather than the
			// PhotoControllerException that LoadImage(Image) would raise.
			if (image==null)
			{
				throw new ArgumentNullException("Image is null!");
			}
			
							
			LoadImage(image);
		}
        /// <summary>
        /// 使用图片文件名创建Controller对象
        /// </summary>
        /// <param name="filename">
        /// 图片文件名
        /// </param>
		public Controller(string filename)
		{
			
			
			// A missing file and a decode failure both come out of LoadImage as
			// PhotoControllerException.
			LoadImage(filename);
			
		}
        /// <summary>
        /// 使用Stream创建Controller对象
        /// </summary>
        /// <param name="stream">
        /// Stream对象
        /// </param>
		public Controller(Stream stream)
		{
			

			// A null stream raises PhotoControllerException from LoadImage, not
			// ArgumentNullException as the Image constructor does.
			LoadImage(stream);
		}
        /// <summary>
        /// 创建一个不含Image体的Controller对象
        /// </summary>
		public Controller()
		{
		}
		#endregion
        /// <summary>
        /// 在已经释放托管资源时抛出此异常
        /// </summary>
		private void checkDispose()
		{
			// Most public members call this first. Dispose sets the flag but leaves both fields
			// holding their released images, so only this check keeps later calls from using them.
			if (disposed)
				throw new ObjectDisposedException("PhotoController is already disposed");

		}
        /// <summary>
        /// 释放所有资源
        /// </summary>
		public void Dispose()
		{
			// A second call finds the flag already set and does nothing, so Dispose can be called
			// more than once.
			if(!disposed)
			{
				// If oldImage is not null ,release it
				if(oldImage!=null)
				{
					oldImage.Dispose();
				}
				// If _oldImage is not null ,release it
				if(_oldImage!=null)
				{
					_oldImage.Dispose();
				}
				// Suppresses finalization.
				disposed=true;
				// Both images are already released and the flag is set, so the runtime is told not
				// to finalize this object.
				GC.SuppressFinalize(this);
			}
		}

        #region LoadImage
        /// <summary>
        /// 通过Image体加载图片新文件
        /// </summary>
        /// <param name="image">
        /// Image对象
        /// </param>
		public void LoadImage(Image image)
		{
			// The null test runs before checkDispose, so passing null to a disposed controller
			// reports PhotoControllerException, not ObjectDisposedException.
			if(image==null)
			{
				throw new PhotoControllerException("The input Image object is null!");
			}
			checkDispose();
			// Any exception inside, whether from Clone or InitBitmap, is rethrown as
			// PhotoControllerException that carries only the original message.
			try
			{
				//release the memeory
				if(oldImage!=null)
				{
					// Both previous images are released before the new pair is taken, so the old
					// working image and the old Reset copy are freed together.
					oldImage.Dispose();
				}
				if(_oldImage!=null)
				{
					_oldImage.Dispose();
				}
				// Two separate clones are taken, and the caller keeps ownership of the image it
				// passed. The first clone becomes the working image and the second is the copy
				// Reset restores, so edits to one never reach the other.
				oldImage=(Image)image.Clone();
				_oldImage=(Image)image.Clone();
				// Clearing the shared flag lets InitBitmap stamp the newly loaded image.
				writeCopyright=false;
				// Recorded once per load. The GIF branches of both Save paths pass this load-time
				// format to the quantizers, even after edits have changed the working image's
				// format.
				oldPixelFormat=oldImage.PixelFormat;
				// Runs only after oldImage is set, because InitBitmap reads it and may replace it.
				// _oldImage is left exactly as loaded, and Reset later runs InitBitmap on its
				// clone.
				InitBitmap();

			}
			catch(Exception ex)
			{
				throw new PhotoControllerException(ex.Message);
			}
		}
        /// <summary>
        /// 通过图片文件名加载图片
        /// </summary>
        /// <param name="filename">
        /// 图片文件名
        /// </param>
		public void LoadImage(string filename)
		{
			// In this overload checkDispose runs before the argument is tested, unlike the Image
			// and Stream overloads.
			checkDispose();
			// A missing file is reported, with its name, before any image is released, so the
			// current images survive a bad path.
			if(!File.Exists(filename))
			{
				throw new PhotoControllerException("Can not find the specified file "+filename);
			}
			try
			{
				//release the memeory
				if(oldImage!=null)
				{
					oldImage.Dispose();
				}
				if(_oldImage!=null)
				{
					_oldImage.Dispose();
				}
				// FromFile is called twice to get two independent images. GDI+ keeps the file open
				// while an image loaded this way exists, so the file stays locked until both are
				// disposed.
				oldImage=Image.FromFile(filename);
				_oldImage=Image.FromFile(filename);
				writeCopyright=false;
				oldPixelFormat=oldImage.PixelFormat;
				InitBitmap();

			}
			catch(Exception ex)
			{
				throw new PhotoControllerException(ex.Message);
			}	
		}
        /// <summary>
        /// 通过Stream对象加载文件
        /// </summary>
        /// <param name="stream">
        /// Stream对象
        /// </param>
		public void LoadImage(Stream stream)
		{
			// A stream cannot be checked up front the way a file path can. A decode failure
			// arrives as PhotoControllerException from the catch below, after the previous images
			// have already been released.
			if(stream==null)
			{
				throw new PhotoControllerException("The input stream is null");
			} 
			checkDispose();
			try
			{
				//release the memeory
				if(oldImage!=null)
				{
					oldImage.Dispose();
				}
				if(_oldImage!=null)
				{
					_oldImage.Dispose();
				}
				// GDI+ needs the stream to stay open for the lifetime of an image created from it.
				// The caller must not close it while the controller is in use. The stream is read
				// once, so the copy Reset restores is a clone of the working image.
				oldImage=Image.FromStream(stream);
				_oldImage=(Image)oldImage.Clone();
				writeCopyright=false;
				oldPixelFormat=oldImage.PixelFormat;
				InitBitmap();

			}
			catch(Exception ex)
			{
				throw new PhotoControllerException(ex.Message);
			}
			
		}
        #endregion

        /// <summary>
        /// 重新设置图片对象，使之与调用前时相同
        /// </summary>
        public void Reset()
        {
            // The image test comes before checkDispose. Dispose does not null the fields, so on a
            // disposed controller this test passes and checkDispose then throws
            // ObjectDisposedException.
            if (oldImage == null || _oldImage == null)
            {
                throw new PhotoControllerException("This Controller object doesn\'t load any image yet");
            }
            checkDispose();

 
            // A clone is taken so _oldImage stays untouched for any later Reset.
            oldImage = (Image)_oldImage.Clone();    
            // Clearing the flag and rerunning InitBitmap gives the restored image the same
            // resolution fix and stamp that a fresh load would.
            writeCopyright = false;
            InitBitmap();
        }
        /// <summary>
        /// 获取组件的版本
        /// </summary>
		/// <returns>
		/// Retrun the Version object from the 'Version.Value'.
		/// </returns>
		public System.Version GetVersion()
		{
			// Both version getters read static members of Version, need no loaded image and skip
			// checkDispose, so they still answer after Dispose.
			return alteLor.PhotoController.Version.Value;
		}
		/// <summary>
        /// 获取组件的版本名称
        /// </summary>
        /// <returns>
        /// 
        /// Retrun the version name from 'Version.VersionDescription'
        /// </returns>
        public string GetVersionName()
        {
            return alteLor.PhotoController.Version.VersionDescription;
        }


        /// <summary>
        /// 按比例缩放图片，使之适应指定的区域
        /// </summary>
        /// <param name="width">
        /// 图片宽度
        /// </param>
        /// <param name="height">
        /// 图片高度
        /// </param>
        /// <returns>
        /// Returns a new Image object
        /// </returns>
        public Image Scale(int width, int height)
        {
            // oldImage is read directly here, so an image must already be loaded.
            // Dividing pixels by DPI gives the physical size in inches, so the physical aspect
            // ratio is kept even when the two resolutions differ. For 800x600 at 96 DPI that is
            // 8.33x6.25 in. A 400x400 box gives ratio = min(400/8.33, 400/6.25) = min(48, 64) =
            // 48, which yields 400x300 pixels.
            SizeF imageSize = new SizeF(oldImage.Width / oldImage.HorizontalResolution, oldImage.Height / oldImage.VerticalResolution);
            float ratio = Math.Min(width / imageSize.Width, height / imageSize.Height);
            imageSize.Width *= ratio;
            imageSize.Height *= ratio;
            // The casts truncate, so a fitted width of 399.9 becomes 399 pixels. Resize then makes
            // the fitted copy the working image.
            return Resize((int)imageSize.Width, (int)imageSize.Height);
        }
        /// <summary>
        /// 通过设置新的大小来调节图像大小（转换）
        /// </summary>
        /// <param name="NewSize">
        /// 新图像的大小
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Resize(Size NewSize)
        {
            // The Size components go straight to width and height, so a zero or negative component
            // fails the check in Resize(int, int).
            return Resize(NewSize.Width, NewSize.Height);
        }

        /// <summary>
        /// 通过设置新的大小来调节图像大小（转换）
        /// </summary>
        /// <param name="width">
        /// 图片宽度
        /// </param>
        /// <param name="height">
        /// 图片高度
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Resize(int width, int height)
        {

            checkDispose();
            // Zero or negative sizes are refused before any bitmap is built, so the working image
            // is unchanged on failure.
            if (width <= 0 || height <= 0)
            {
                throw new PhotoControllerException("The new size of image is too small!");
            }
            // A blank target of the requested size, with the working image's resolution and alpha
            // rule.
            Bitmap resizeTemp = BuildSameImage(width, height);
            #region Transformation
            Graphics g = Graphics.FromImage(resizeTemp);
            InitGraphics(ref g);

            // The whole source rectangle is stretched into the target, with each axis scaled on
            // its own. For example, a 400x300 image resized to 200x200 is squeezed by 2
            // horizontally and by 1.5 vertically, unlike Scale, which keeps the proportions.
            g.DrawImage(oldImage, new Rectangle(0, 0, width, height), imageRect(), GraphicsUnit.Pixel);
            // The working image becomes a clone so resizeTemp can be disposed straight afterwards,
            // and the caller then receives a further clone.
            oldImage = (Image)resizeTemp.Clone();
            g.Dispose();
            resizeTemp.Dispose();
            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 通过设定比例来调节图像大小
        /// </summary>
        /// <param name="percent">比例</param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Resize(float percent)
        {
            // Only a positive factor is accepted: 1.0 keeps the size and 0.5 halves it.
            if (percent <= 0.0)
            {
                throw new PhotoControllerException("The percent must be larger than 0!");

            }

            // Width and Height go through the properties, which throw when nothing is loaded.
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
            // 301 x 0.5 = 150.5 becomes 150 and 303 x 0.5 = 151.5 becomes 152.
            int newWidth = System.Convert.ToInt32(Width * percent);
            int newHeight = System.Convert.ToInt32(Height * percent);
            // A product that rounds to 0, such as 1 x 0.3, is then refused by Resize(int, int).
            return Resize(newWidth, newHeight);
        }
        /// <summary>
        /// 通过设置旋转角度来转换图像
        /// </summary>
        /// <param name="angle">
        /// 旋转角度(0-360)
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Rotate(float angle)
        {
            // For angles that are not right angles, the corners of the enlarged box are filled
            // with Color.Transparent.
            return Rotate(angle, Color.Transparent);
        }
        /// <summary>
        /// 通过设置旋转角度以及背景色来转换图像
        /// </summary>
        /// <param name="angle">
        /// 角度
        /// </param>
        /// <param name="Background">
        /// 背景色
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Rotate(float angle, Color Background)
        {
            checkDispose();
            #region It the angle is 0 or 360,it needn't to Rotate
            // Angles above 360 are reduced modulo 360, and a negative angle gets one addition of
            // 360, so 450 becomes 90 and -30 becomes 330. Exactly 360 is not reduced: it takes the
            // general path below, where no quadrant branch applies, and gives a same-size copy
            // drawn at the origin.
            if (angle > 360)
            {
                angle %= 360;
            }
            else if (angle < 0)
            {
                angle += 360;
            }
            // A zero angle builds nothing and returns an unchanged clone.
            if (angle == 0)
            {
                return (System.Drawing.Image)oldImage.Clone();
            }
            //It angle is 90,Rotate 90
            else if (angle == 90)
            {
                // Right angles use RotateFlip, which turns the working image in place with no
                // resampling and no background. For 90 and 270 the width and height swap.
                oldImage.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                return (System.Drawing.Image)oldImage.Clone();
            }
            //It angle is 180,Rotate 180
            else if (angle == 180)
            {
                oldImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                return (System.Drawing.Image)oldImage.Clone();
            }
            //It angle is 270,Rotate 270
            else if (angle == 270)
            {
                oldImage.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                return (System.Drawing.Image)oldImage.Clone();
            }
            #endregion
            // For a general angle the result is sized to the bounding box of the rotated
            // rectangle.
            int width = Width;
            int height = Height;

            double sin = Math.Sin(angle * Math.PI / 180);
            double cos = Math.Cos(angle * Math.PI / 180);
            // For a w x h image at angle a, the box height is abs(sin a) x w + abs(cos a) x h, and
            // the box width is abs(cos a) x w + abs(sin a) x h. For 100x50 at 30 degrees (sin 0.5,
            // cos 0.866), the width is 86.6 + 25 = 111.6, which rounds to 112, and the height is
            // 50 + 43.3 = 93.3, which rounds to 93.
            int newImageHeight = System.Convert.ToInt32(Math.Abs(sin * width) + Math.Abs(cos * height));
            int newImageWidth = System.Convert.ToInt32(Math.Abs(cos * width) + Math.Abs(sin * height));
            Bitmap rotateTemp = BuildSameImage(newImageWidth, newImageHeight);
            #region Transformation
            Graphics g = Graphics.FromImage(rotateTemp);
            InitGraphics(ref g);


            // Clear runs before the draw, so the whole box starts as Background. Only the
            // triangles the rotated image leaves uncovered keep that colour.
            g.Clear(Background);
            int left;
            int top;
            // Each quadrant branch moves the origin to where the image's top-left corner must land
            // so the rotated picture fits the box. In this first quadrant that point is on the top
            // edge, abs(w x cos) in from the right. Tracing 100x50 at 30 degrees into 112x93: left
            // = 112 - 86 = 26 and top = 0. The image's bottom-left corner then turns to about (26
            // - 25, 43.3), which is inside the box.
            if (angle < 90 && angle > 0)
            {
                left = newImageWidth - (int)Math.Abs(width * cos);
                top = 0;
                g.Transform = new Matrix(1, 0, 0, 1, left, top);
            }
            else if (angle > 90 && angle < 180)
            {
                // Between 90 and 180 the corner sits on the right edge, abs(w x sin) above the
                // bottom.
                left = newImageWidth;
                top = newImageHeight - (int)Math.Abs(width * sin);
                g.Transform = new Matrix(1, 0, 0, 1, left, top);
            }
            else if (angle > 180 && angle < 270)
            {
                // Between 180 and 270 the corner sits on the bottom edge, abs(h x sin) in from the
                // right.
                left = newImageWidth - (int)Math.Abs(height * sin);
                top = newImageHeight;
                g.Transform = new Matrix(1, 0, 0, 1, left, top);
            }
            else if (angle > 270 && angle < 360)
            {
                // Between 270 and 360 the corner sits on the left edge, abs(h x cos) above the
                // bottom.
                left = 0;
                top = newImageHeight - (int)Math.Abs(height * cos);
                g.Transform = new Matrix(1, 0, 0, 1, left, top);
            }
            // The rotation is added after the translation, so it turns about the moved origin,
            // clockwise for positive angles in the y-down device space. The image is then drawn
            // with its top-left at that origin.
            g.RotateTransform(angle);
            g.DrawImageUnscaled(oldImage, 0, 0, width, height);

            g.Dispose();

            // The working image becomes a clone of the box-sized bitmap, so Width and Height
            // afterwards report the enlarged size.
            oldImage = (Image)rotateTemp.Clone();
            rotateTemp.Dispose();
            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 通过设置FlipFlag来转换图像
        /// </summary>
        /// <param name="FlipFlag">
        /// FlipFlag，具体见枚举FlipFlags
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Flip(FlipFlags FlipFlag)
        {
            checkDispose();
            // Starts as no change, so a flag other than the three handled ones still goes through
            // RotateFlip and returns an untouched clone.
            RotateFlipType rft = RotateFlipType.RotateNoneFlipNone;
            if (FlipFlag == FlipFlags.FlipHorizontal)
            {
                rft = RotateFlipType.RotateNoneFlipX;
            }
            else if (FlipFlag == FlipFlags.FlipVertical)
            {
                rft = RotateFlipType.RotateNoneFlipY;
            }
            else if (FlipFlag == FlipFlags.FlipBoth)
            {
                // Mirroring on both axes is the same as a half turn, which is why this uses
                // Rotate180FlipNone.
                rft = RotateFlipType.Rotate180FlipNone;
            }

            // The flip happens in place, like the right-angle rotations, so the object handed out
            // by the Image property changes too.
            oldImage.RotateFlip(rft);
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 通过设置截取图片的左上角和右下角的坐标来截取图片
        /// </summary>
        /// <param name="x1">
        /// 左上角横坐标
        /// </param>
        /// <param name="y1">
        /// 左上角纵坐标
        /// </param>
        /// <param name="x2">
        /// 右下角横坐标
        /// </param>
        /// <param name="y2">
        /// 右下角纵坐标
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Crop(int x1, int y1, int x2, int y2)
        {
            checkDispose();
            // Coordinates are checked only for sign. x2 must exceed x1 and y2 must exceed y1,
            // because a zero or negative width or height makes the Bitmap constructor in
            // BuildSameImage throw ArgumentException.
            if (x1 < 0 || y1 < 0 || x2 < 0 || y2 < 0)
            {
                throw new PhotoControllerException("Parameters must be larger than 0!");
            }
            #region Transformation

            //Calculate the parameter
            int width = x2 - x1;
            // The bottom-right corner is exclusive. For example, Crop(10, 20, 110, 70) gives a
            // 100x50 image cut from (10, 20).
            int height = y2 - y1;

            //Build the target object
            Bitmap pasteTemp = BuildSameImage(width, height);
            Graphics g = Graphics.FromImage(pasteTemp);
            InitGraphics(ref g);
            //Drawing

            g.DrawImage(oldImage, new Rectangle(0, 0, width, height), x1, y1, width, height, GraphicsUnit.Pixel);

           // Any part of the source rectangle beyond the image edge draws nothing, so that area
           // keeps the new bitmap's initial pixels.
           oldImage = (Image)pasteTemp.Clone();
            g.Dispose();
            pasteTemp.Dispose();
            #endregion
            return (Image)oldImage.Clone();


        }
        /// <summary>
        /// 通过设置两点坐标来截取图片
        /// </summary>
        /// <param name="ptBeg">
        /// 起始点坐标
        /// </param>
        /// <param name="ptEnd">
        /// 终点坐标
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Crop(Point ptBeg, Point ptEnd)
        {
            // ptBeg is the top-left corner and ptEnd is the exclusive bottom-right corner, passed
            // on as four coordinates.
            return Crop(ptBeg.X, ptBeg.Y, ptEnd.X, ptEnd.Y);
        }

        /// <summary>
        /// 通过设置图像大小，锚点以及背景色来定制新图像
        /// </summary>
        /// <param name="width">
        /// 新的画布大小
        /// </param>
        /// <param name="height">
        /// 新的画布大小
        /// </param>
        /// <param name="x">
        /// 左上角横坐标
        /// </param>
        /// <param name="y">
        /// 左上角纵坐标
        /// </param>
        /// <param name="background">
        /// 新画布的背景色
        /// </param>
        /// <returns>
        ///  返回一个新的Image对象
        /// </returns>
        public Image CanvasSize(int width, int height, int x, int y, Color background)
        {
            checkDispose();
            // Only the canvas size is checked; x and y pass straight through to the draw.
            if (width <= 0 || height <= 0)
            {
                throw new PhotoControllerException("Canvas size must be larger than zero!");
            }

            #region Drawing
            //Bulid the same image
            Bitmap canvasTemp = BuildSameImage(width, height);
            //Begin Drawing
            Graphics g = Graphics.FromImage(canvasTemp);
            //set the background color
            g.Clear(background);
            InitGraphics(ref g);

            //Draw the old image
            // The image is copied at its own pixel size with its top-left corner at (x, y).
            // Negative values shift it up or left so that part falls off the canvas, and any area
            // it does not cover keeps the background. The DPI copied by BuildSameImage keeps this
            // DPI-aware overload at 1:1.
            g.DrawImage(oldImage, x, y, imageRect(), GraphicsUnit.Pixel);
            //set it to oldImage	
            oldImage = (Image)canvasTemp.Clone();
            g.Dispose();
            canvasTemp.Dispose();
            #endregion

            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 通过设置图像大小，锚点以及背景色来定制新图像
        /// </summary>
        /// <param name="width">
        /// 新的画布大小
        /// </param>
        /// <param name="height">
        /// 新的画布大小
        /// </param>
        /// <param name="anchor">
        /// 画布定位：默认定位到左上角
        /// </param>
        /// <param name="background">
        /// 新画布的背景色
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image CanvasSize(int width, int height, AnchorType anchor, Color background)
        {
            checkDispose();

            if (width <= 0 || height <= 0)
            {
                throw new PhotoControllerException("Canvas size must be larger than zero!");
            }
            #region Drawing
            //Bulid the same image
            Bitmap canvasTemp = BuildSameImage(width, height);
            //Begin Drawing
            Graphics g = Graphics.FromImage(canvasTemp);
            //set the background color
            g.Clear(background);
            InitGraphics(ref g);
            Point ptLeftUp;
            // Each anchor compares the canvas with the image on each axis. Where the canvas is
            // larger, the whole image is drawn at an offset and background shows around it.
            // Otherwise the image is drawn at 0 and a source rectangle picks the anchored slice.
            // Equal sizes take the second path with an offset of 0, so both paths give the same
            // picture. Centring uses integer halves: a 301-wide image on a 500-wide canvas starts
            // at 250 - 150 = 100, leaving 100 columns on the left and 99 on the right.
            switch (anchor)
            {
                case AnchorType.TopLeft:
                    {
                        // TopLeft needs no comparison, because drawing at the origin keeps the
                        // top-left corner and the canvas edge clips whatever does not fit. This
                        // DrawImage overload sizes by resolution, and BuildSameImage copied the
                        // resolution, so the image is drawn 1:1.
                        g.DrawImage(oldImage, 0, 0);
                        break;
                    }
                case AnchorType.TopCenter:
                    {
                        // Only the width is compared. Vertically the image stays at the top, so a
                        // shorter canvas clips the bottom and a taller one shows background
                        // underneath.
                        if (width > Width)
                        {
                            ptLeftUp = new Point(width / 2 - Width / 2, 0);

                            g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            ptLeftUp = new Point(0, 0);

                            // The slice starts at Width/2 - width/2; for example, an 800-wide
                            // image on a 500-wide canvas shows source columns 150 to 650.
                            g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                new Rectangle(new Point(Width / 2 - width / 2, 0), new Size(width, Height)), GraphicsUnit.Pixel);
                        }
                        break;
                    }
                case AnchorType.TopRight:
                    {
                        if (width > Width)
                        {

                            // Right-aligned, the image starts width - Width from the left; for
                            // example, a 400-wide image on a 600-wide canvas starts at x = 200.
                            ptLeftUp = new Point(width - Width, 0);

                            g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            ptLeftUp = new Point(0, 0);

                            // The slice starts Width - width in, so its right edge matches the
                            // image's right edge.
                            g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                new Rectangle(new Point(Width - width, 0), new Size(width, height)), GraphicsUnit.Pixel);
                        }
                        break;
                    }
                case AnchorType.MiddleLeft:
                    {
                        // Horizontally pinned at 0. Vertically, a taller canvas centres the image
                        // at height/2 - Height/2, and a shorter one takes rows from Height/2 -
                        // height/2.
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height / 2 - Height / 2);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height / 2 - height / 2), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height / 2 - Height / 2);

                                // A narrower canvas just loses the image's right side, so the
                                // source slice keeps x at 0.
                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, 0), new Size(width, Height)), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height / 2 - height / 2), new Size(width, Height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
                case AnchorType.MiddleCenter:
                    {
                        // Both axes are centred independently. For example, a 400x300 image on a
                        // 600x200 canvas takes the wider-but-shorter path: it is drawn at x = 300
                        // - 200 = 100, with source rows from 150 - 100 = 50, so the middle 200
                        // rows show.
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(width / 2 - Width / 2, height / 2 - Height / 2);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(width / 2 - Width / 2, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height / 2 - height / 2), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height / 2 - Height / 2);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                      new Rectangle(new Point(Width / 2 - width / 2, 0), new Size(width, Height)), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                // With the canvas smaller on both axes, the centred slice is
                                // copied to the origin; for example, 800x600 onto 400x300 takes
                                // the slice starting at (200, 150).
                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width / 2 - width / 2, Height / 2 - height / 2),
                                    new Size(width, height)), GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
                case AnchorType.MiddleRight:
                    {
                        // Horizontally right-aligned as in TopRight, vertically centred as in
                        // MiddleLeft.
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(width - Width, height / 2 - Height / 2);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }
                            else
                            {

                                ptLeftUp = new Point(width - Width, 0);
                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height / 2 - height / 2), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height / 2 - Height / 2);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width - width, 0), new Size(width, Height)), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width - width, Height / 2 - height / 2),
                                    new Size(width, height)), GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
                case AnchorType.BottomLeft:
                    {
                        // Pinned at x = 0 with the bottom edges aligned. A taller canvas places
                        // the image at height - Height, and a shorter one takes rows from Height -
                        // height.
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height - height), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, 0), new Size(width, Height)), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height - height), new Size(width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
                case AnchorType.BottomCenter:
                    {
                        // Centred horizontally and bottom-aligned, combining the TopCenter and
                        // BottomLeft offsets.
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(width / 2 - Width / 2, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(width / 2 - Width / 2, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height - height), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width / 2 - width / 2, 0), new Size(width, Height)),
                                    GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width / 2 - width / 2, Height - height),
                                    new Size(width, height)), GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
                case AnchorType.BottomRight:
                    {
                        if (width > Width)
                        {
                            if (height > Height)
                            {
                                // The image lands at (width - Width, height - Height); for
                                // example, a 400x300 image on a 500x400 canvas is drawn at (100,
                                // 100).
                                ptLeftUp = new Point(width - Width, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y, imageRect(), GraphicsUnit.Pixel);
                            }

                            else
                            {
                                ptLeftUp = new Point(width - Width, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(0, Height - height), new Size(Width, height)),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            if (height > Height)
                            {
                                ptLeftUp = new Point(0, height - Height);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width - width, 0), new Size(width, Height)),
                                    GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ptLeftUp = new Point(0, 0);

                                g.DrawImage(oldImage, ptLeftUp.X, ptLeftUp.Y,
                                    new Rectangle(new Point(Width - width, Height - height),
                                    new Size(width, height)), GraphicsUnit.Pixel);
                            }
                        }
                        break;
                    }
            }

            //set it to oldImage	
            oldImage = (Image)canvasTemp.Clone();
            g.Dispose();
            canvasTemp.Dispose();
            #endregion

            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 设置图片色彩
        /// </summary>
        /// <param name="color">
        /// 所设置的颜色
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image ColorAdjust(Color color)
        {
            // Each channel becomes a factor between 0 and 1, so this overload can only keep or
            // darken a channel. For example, Color (255, 128, 0) keeps red, scales green by about
            // 0.502 and removes blue. The alpha row is identity, and the colour's own alpha is not
            // read.
            float RatioRed = color.R / 255f;
            float RatioGreen = color.G / 255f;
            float RatioBlue = color.B / 255f;
            float[][] ptsArray =
              {	new float[] {RatioRed, 0, 0, 0, 0},
					new float[] {0, RatioGreen, 0, 0, 0},
					new float[] {0, 0, RatioBlue, 0, 0},
					new float[] {0, 0, 0, 1, 0},
					new float[] {0, 0, 0, 0, 1}};
            ColorMatrix colorMatrix = new ColorMatrix(ptsArray);
            return ColorAdjust(colorMatrix);
        }

        /// <summary>
        /// 设置图片色彩
        /// </summary>
        /// <param name="colorMatrix">
        /// 颜色矩阵
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image ColorAdjust(ColorMatrix colorMatrix)
        {
            checkDispose();

            #region Colormatrix Transformation
            ImageAttributes imageAttributes = new ImageAttributes();
            // The matrix is applied to bitmaps only, with default flags, so it affects every
            // colour, including greys.
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // This copy is both the source and the destination of the draw below, so the matrix is
            // applied to its own pixels.
            Bitmap colorTemp = CopyImage();
            int width = oldImage.Width;
            int height = oldImage.Height;
            //Begin Drawing
            Graphics g = Graphics.FromImage(colorTemp);
            InitGraphics(ref g);

            //Draw
            g.DrawImage(colorTemp, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttributes);
            g.Dispose();
            // The adjusted copy is cloned into the working image before the copy and the
            // attributes are disposed.
            oldImage = (Image)colorTemp.Clone();
            colorTemp.Dispose();
            imageAttributes.Dispose();
            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// Invert, GrayScale, Grey and Sepia run a BitmapFilter over a CopyImage copy, and
        /// BlackWhite converts a plain Bitmap copy with BitmapFilter.ConvertTo1bppIndexed. Any
        /// other value returns an unchanged clone.
        /// </summary>
        public Image ColorAdjust(AdjustType adjustType)
        {
            checkDispose();


            switch (adjustType)
            {
                default:
                    {
                        #region Nothing
                        // An unlisted value builds nothing and leaves the working image as it was.
                        return (Image)oldImage.Clone();

                        #endregion
                    }
                case AdjustType.Invert:
                    {
                        #region Invert
                        Bitmap invertTemp = CopyImage();
                        BitmapFilter bpTemp = new BitmapFilter(invertTemp);
                        bpTemp.Invert();
                        // The filtered bitmap is cloned into the working image, and only then is
                        // the filter disposed. GrayScale, Grey and Sepia below follow the same
                        // order.
                        oldImage = (Image)bpTemp.Bitmap.Clone();
                        if (bpTemp != null)
                        {
                            bpTemp.Dispose();
                        }

                        return (Image)oldImage.Clone();
                        #endregion
                    }
                case AdjustType.BlackWhite:
                    {
                        #region BlackWhite
                        // Built with new Bitmap(oldImage) rather than CopyImage. The conversion's
                        // return value becomes the working image directly, with no further clone,
                        // and the temporary bitmap is disposed afterwards.
                        Bitmap blackWhiteTemp = new Bitmap(oldImage);
                        oldImage = BitmapFilter.ConvertTo1bppIndexed(blackWhiteTemp, 128);
                        if (blackWhiteTemp != null)
                        {
                            blackWhiteTemp.Dispose();
                        }
                        return (Image)oldImage.Clone();
                        #endregion
                    }
                case AdjustType.GrayScale:
                    {
                        #region GrayScale
                        Bitmap temp = CopyImage();
                        BitmapFilter bpTemp = new BitmapFilter(temp);
                        bpTemp.GrayScale();
                        oldImage = (Image)bpTemp.Bitmap.Clone();
                        if (bpTemp != null)
                        {
                            bpTemp.Dispose();
                        }
                        return (Image)oldImage.Clone();
                        #endregion
                    }
                case AdjustType.Grey:
                    {
                        #region Grey
                        Bitmap temp = CopyImage();
                        BitmapFilter bpTemp = new BitmapFilter(temp);
                        bpTemp.Grey();
                        oldImage = (Image)bpTemp.Bitmap.Clone();
                        if (bpTemp != null)
                        {
                            bpTemp.Dispose();
                        }
                        return (Image)oldImage.Clone();
                        #endregion
                    }
                case AdjustType.Sepia:
                    {
                        #region Sepia
                        Bitmap temp = CopyImage();
                        BitmapFilter bpTemp = new BitmapFilter(temp);
                        bpTemp.Sepia(20);
                        oldImage = (Image)bpTemp.Bitmap.Clone();
                        if (bpTemp != null)
                        {
                            bpTemp.Dispose();
                        }
                        return (Image)oldImage.Clone();
                        #endregion
                    }
            }

        }
        public void Save(string DestFileName)
        {
            // Writes JPEG at quality 75 with no compression value through the four-argument
            // overload, whatever the file's extension.
            Save(DestFileName, CompressionType.CompressionNone, 75, PhotoFormat.Jpeg);

        }

        public void Save(string DestFileName, int Quality)
        {

            // Only the extension chooses the format. The extension is lowered before the test, so
            // "a.JPG" passes and ".png" is refused.
            FileInfo fi = new FileInfo(DestFileName);
            string temp = fi.Extension.ToLower();
            if (temp != ".jpeg" && temp != ".jpg" && temp != ".tiff" && temp != ".tif" && temp != ".gif")
            {
                throw new PhotoControllerException("The DestFileName has a invalid extension.");
            }


            // An existing file is deleted before encoding, and the overload called next deletes it
            // again if it has reappeared.
            if (fi.Exists)
                File.Delete(fi.FullName);
            // The format follows the extension; a GIF takes Quality as the octree's colour count.
            PhotoFormat photoFormat = temp == ".gif" ? PhotoFormat.Gif : temp.StartsWith(".tif") ? PhotoFormat.Tif : PhotoFormat.Jpeg;
            // For example, "out.tiff" lowers to ".tiff", which starts with ".tif", so it is saved
            // as TIFF with no compression value. Transparency is passed as false.
            Save(DestFileName, photoFormat == PhotoFormat.Gif ? CompressionType.GifOctreeQuantizer : CompressionType.CompressionNone, Quality, photoFormat, false);
        }
        public void Save(string DestFileName, CompressionType compressionType)
        {

            // Writes TIFF at quality 75 with transparent set, although only the GIF branches read
            // the transparency values.
            Save(DestFileName, compressionType, 75, PhotoFormat.Tif, true);
        }

        public void Save(string DestFileName, CompressionType compressionType, int Quality, PhotoFormat photoFormat)
        {

            // Forwards with transparent true, and the next overload supplies Color.Transparent as
            // the key colour.
            Save(DestFileName, compressionType, Quality, photoFormat, true);
        }

        public void Save(string destFileName, CompressionType compressionType, bool transparent, Color transparencyColor)
        {
            // Writes GIF with Quality 255, which for the octree quantizer is the largest colour
            // count the clamp allows.
            Save(destFileName, compressionType, 255, PhotoFormat.Gif, transparent, transparencyColor);
        }

        public void Save(string DestFileName, CompressionType compressionType, int Quality, PhotoFormat photoFormat, bool transparent)
        {
            Save(DestFileName, compressionType, Quality, photoFormat, transparent, Color.Transparent);
        }
        /// <summary>
        /// The format chooses the path. JPEG and TIFF go through a GDI+ encoder with compression
        /// and quality parameters, and GIF goes through one of four quantizers that write a
        /// quantized bitmap. Neither path replaces the working image. A photoFormat outside the
        /// three keeps the JPEG MIME type.
        /// </summary>
        public void Save(string DestFileName, CompressionType compressionType, int Quality, PhotoFormat photoFormat, bool transparent, Color transparencyColor)
        {
            checkDispose();

            #region Save
            FileInfo fi = new FileInfo(DestFileName);

            // The target is deleted before anything is encoded, so if encoding fails no file is
            // left at that path.
            if (fi.Exists)
                File.Delete(fi.FullName);

            ImageCodecInfo ici = null;
            EncoderParameters eps;
            EncoderParameter ep1, ep2;
            String MIME = "image/jpeg";
            switch (photoFormat)
            {
                case PhotoFormat.Jpeg:
                    {
                        MIME = "image/jpeg";
                        break;
                    }
                case PhotoFormat.Tif:
                    {
                        MIME = "image/tiff";
                        break;
                    }
                case PhotoFormat.Gif:
                    {
                        if (compressionType == CompressionType.GifOctreeQuantizer)
                        {
                            // Quality becomes the colour count, clamped to 2..255, so 1 becomes 2
                            // and 300 becomes 255.
                            if (Quality < 2)
                            {
                                Quality = 2;
                            }
                            if (Quality > 255)
                            {
                                Quality = 255;
                            }
                            GIFOctreeQuantizer gifOctreeQuantizer = new GIFOctreeQuantizer(Quality, 8, transparencyColor);
                            // The quantizer gets the load-time pixel format from oldPixelFormat.
                            // The quantized bitmap lives only inside this using block, so the
                            // working image is not replaced.
                            using (Bitmap quantized = gifOctreeQuantizer.Quantize(oldImage, oldPixelFormat))
                            {
                                quantized.Save(DestFileName, ImageFormat.Gif);
                            }

                            return;
                        }
                        else if (compressionType == CompressionType.GifWebSafe)
                        {
                            // Web-safe mode uses a generated 216-entry palette and passes the
                            // transparency choice through.
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.GeneratePalette(216), transparent, transparencyColor);
                            using (Bitmap quantized = pal.Quantize(oldImage, oldPixelFormat))
                            {
                                quantized.Save(DestFileName, ImageFormat.Gif);
                            }
                            return;
                        }
                        else if (compressionType == CompressionType.GifStandard256)
                        {
                            // A fixed 256-entry palette, built without the transparency arguments,
                            // so transparent and transparencyColor have no effect in this mode.
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.GeneratePalette(256));
                            using (Bitmap quantized = pal.Quantize(oldImage, oldPixelFormat))
                            {
                                quantized.Save(DestFileName, ImageFormat.Gif);
                            }

                            return;
                        }
                        else if (compressionType == CompressionType.GifAdaptive)
                        {
                            // The adaptive palette is derived from the current working image
                            // before quantizing.
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.Adaptive(oldImage), transparent, transparencyColor);
                            using (Bitmap quantized = pal.Quantize(oldImage, oldPixelFormat))
                            {
                                quantized.Save(DestFileName, ImageFormat.Gif);
                            }

                            return;
                        }
                        else
                        {
                            // Any compression kind other than the four GIF ones ends a GIF save
                            // with this exception, after the target file has already been deleted.
                            throw new PhotoControllerException(compressionType.ToString() + " doesnot support to save GIF format.");
                        }
                    }
            }

            EncoderValue ev;
            //any value is OK is gif and jpeg
            CtToEv(compressionType, out ev);
            {
                // GetEncoderInfo returns null when no installed encoder has this MIME type.
                ici = GetEncoderInfo(MIME);
                eps = new EncoderParameters(2);
                // The compression parameter takes the EncoderValue as a long. Quality is passed
                // unclamped, so the range it must fall in is whatever the chosen encoder accepts.
                ep1 = new EncoderParameter(Encoder.Compression, (long)ev);
                eps.Param[0] = ep1;
                ep2 = new EncoderParameter(Encoder.Quality, Quality);
                eps.Param[1] = ep2;
                // The working image is written as it is; unlike the in-memory Save, this path does
                // not replace it.
                oldImage.Save(DestFileName, ici, eps);
                ep2.Dispose();
                ep1.Dispose();
            }

            #endregion
        }
        public Image Save(CompressionType compressionType, int Quality, PhotoFormat photoFormat)
        {
            return Save(compressionType, Quality, photoFormat, false);
        }
        public Image Save(CompressionType compressionType, int Quality, PhotoFormat photoFormat, bool transparent)
        {
            return Save(compressionType, Quality, photoFormat, transparent, Color.Transparent);
        }
        /// <summary>
        /// GIF with Quality 255, mirroring the matching file overload.
        /// </summary>
        public Image Save(CompressionType compressionType, bool transparent, Color transparencyColor)
        {
            return Save(compressionType, 255, PhotoFormat.Gif, transparent, transparencyColor);
        }
        /// <summary>
        /// Chooses format and quantizer exactly as the file Save does, but the result replaces the
        /// working image. GIF branches adopt the quantized bitmap, while JPEG and TIFF are encoded
        /// to memory and read back, so the encoding's effect carries into later edits. Each path
        /// returns a clone.
        /// </summary>
        public Image Save(CompressionType compressionType, int Quality, PhotoFormat photoFormat, bool transparent, Color transparencyColor)
        {
            checkDispose();

            #region Save
            ImageCodecInfo ici = null;
            String MIME = "image/jpeg";
            switch (photoFormat)
            {
                case PhotoFormat.Jpeg:
                    {
                        MIME = "image/jpeg";
                        break;
                    }
                case PhotoFormat.Tif:
                    {
                        MIME = "image/tiff";
                        break;
                    }
                case PhotoFormat.Gif:
                    {
                        if (compressionType == CompressionType.GifOctreeQuantizer)
                        {
                            if (Quality < 2)
                            {
                                Quality = 2;
                            }
                            if (Quality > 255)
                            {
                                Quality = 255;
                            }
                            GIFOctreeQuantizer gifOctreeQuantizer = new GIFOctreeQuantizer(Quality, 8, transparencyColor);
                            // The quantized bitmap becomes the working image, while oldPixelFormat
                            // still holds the format recorded at load time.
                            oldImage = gifOctreeQuantizer.Quantize(oldImage, oldPixelFormat);


                            return (Image)oldImage.Clone();
                        }
                        else if (compressionType == CompressionType.GifWebSafe)
                        {
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.GeneratePalette(216), transparent, transparencyColor);
                            oldImage = pal.Quantize(oldImage, oldPixelFormat);

                            return (Image)oldImage.Clone();
                        }
                        else if (compressionType == CompressionType.GifStandard256)
                        {
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.GeneratePalette(256));
                            oldImage = pal.Quantize(oldImage, oldPixelFormat);

                            return (Image)oldImage.Clone();
                        }
                        else if (compressionType == CompressionType.GifAdaptive)
                        {
                            GIFPaletteQuantizer pal = new GIFPaletteQuantizer(GIFPaletteQuantizer.Adaptive(oldImage), transparent, transparencyColor);
                            oldImage = pal.Quantize(oldImage, oldPixelFormat);


                            return (Image)oldImage.Clone();
                        }
                        else
                        {
                            throw new PhotoControllerException(compressionType.ToString() + " doesnot support to save GIF format.");
                        }
                    }
            }

            EncoderValue ev;
            //任意值均可在  Gif 和 jpeg 使用

            ici = GetEncoderInfo(MIME);
            CtToEv(compressionType, out ev);
            // Two parameters, compression first and quality second, as in the file Save.
            EncoderParameters eps = new EncoderParameters(2);
            EncoderParameter ep1 = new EncoderParameter(Encoder.Compression, (long)ev);
            eps.Param[0] = ep1;
            EncoderParameter ep2 = new EncoderParameter(Encoder.Quality, Quality);
            eps.Param[1] = ep2;
            MemoryStream ms = new MemoryStream();
            oldImage.Save(ms, ici, eps);
            // The encoded picture read back becomes the working image, as the GIF branches keep the
            // quantized one, with the resolution it had. The stream stays open for the image's lifetime.
            Bitmap saved = (Bitmap)Image.FromStream(ms);
            saved.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
            oldImage = saved;
            ep2.Dispose();
            eps.Dispose();

            #endregion
            return (Image)oldImage.Clone();
        }
        public Image Save()
        {
            // Encodes in memory as JPEG at quality 75 with no compression value, then adopts the
            // result.
            return Save(CompressionType.CompressionNone, 75, PhotoFormat.Jpeg, false);
        }
        public Image Save(CompressionType compressionType)
        {
            // Encodes in memory as TIFF at quality 75 with the given compression.
            return Save(compressionType, 75, PhotoFormat.Tif, false);
        }
        public Image Save(int Quality)
        {
            // Encodes in memory as JPEG with no compression value and the given quality.
            return Save(CompressionType.CompressionNone, Quality, PhotoFormat.Jpeg, false);

        }
        /// <summary>
        /// 设置图片的透明度
        /// </summary>
        /// <param name="opacity">
        /// 0-100
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Transparent(int opacity)
        {
            checkDispose();
            #region Transformation
            // Values above 100 return an unchanged clone instead of throwing.
            if (opacity > 100)
            {
                return (Image)oldImage.Clone();
            }
            else
            {
                // Only the alpha entry is scaled, by opacity/100. At opacity 50 a pixel with alpha
                // 255 ends up with about 127, at 0 it becomes fully transparent, and the colour
                // channels are untouched.
                float[][] transPoints ={
									  new float[]{1,0,0,0,0},
									  new float[]{0,1,0,0,0},
									  new float[]{0,0,1,0,0},
									  new float[]{0,0,0,((float)opacity)/100,0},
									  new float[]{0,0,0,0,1}
								  };
                ColorMatrix transMatrix = new ColorMatrix(transPoints);
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(transMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
 
                // The target is always 32bppArgb, whatever the source format, so the scaled alpha
                // has somewhere to go. The resolution is copied so the image keeps its DPI.
                Bitmap transTemp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
 
                transTemp.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
                Graphics g = Graphics.FromImage(transTemp);
                InitGraphics(ref g);
                // The source is drawn from a 32bppArgb copy: libgdiplus leaves the alpha of a source
                // without one at full and darkens its colours instead.
                using (Bitmap argbTemp = new Bitmap(oldImage))
                {
                    // imageRect makes the destination the whole image, so nothing is scaled; only
                    // the alpha changes.
                    g.DrawImage(argbTemp, imageRect(), 0, 0, Width, Height, GraphicsUnit.Pixel, imageAttributes);
                }
                oldImage = (Image)transTemp.Clone();

                g.Dispose();

                transTemp.Dispose();
            }
            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 调节图像的对比度
        /// </summary>
        /// <param name="level">
        /// -100至100
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image SetContrast(int level)
        {
            checkDispose();
            #region Contrast
            // Out-of-range levels return an unchanged clone without an error, unlike SetGamma,
            // which throws.
            if (level < -100 || level > 100)
            {
                return (Image)oldImage.Clone();
            }
            else
            {
                Bitmap temp = CopyImage();
                BitmapFilter bpTemp = new BitmapFilter(temp);
                bpTemp.Contrast(level);
                oldImage = (Image)bpTemp.Bitmap.Clone();
                if (bpTemp != null)
                {
                    bpTemp.Dispose();
                }
                return (Image)oldImage.Clone();
            }
            #endregion

        }
        /// <summary>
        /// 调节图像的亮度
        /// </summary>
        /// <param name="level">
        /// 0至100
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image SetBrightness(int level)
        {
            checkDispose();
            #region Brightness
            // Only levels 0..100 are applied; anything else returns an unchanged clone.
            if (level < 0 || level > 100)
            {
                return (Image)oldImage.Clone();
            }
            else
            {
                Bitmap temp = CopyImage();
                BitmapFilter bpTemp = new BitmapFilter(temp);
                bpTemp.Brightness(level);
                oldImage = (Image)bpTemp.Bitmap.Clone();
                if (bpTemp != null)
                {
                    bpTemp.Dispose();
                }
                return (Image)oldImage.Clone();
            }
            #endregion
        }
        /// <summary>
        /// 设置图片的色阶
        /// </summary>
        /// <param name="red">
        /// red阶色,0.2-5
        /// </param>
        /// <param name="green">
        /// green阶色,0.2-5
        /// </param>
        /// <param name="blue">
        /// blue阶色,0.2-5
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image SetGamma(double red, double green, double blue)
        {
            checkDispose();
            #region Gamma
            // Each channel must lie between 0.2 and 5. The channels are checked red, then green,
            // then blue, so the first out-of-range one names the error and nothing is changed.
            if (red < 0.2 || red > 5)
            {
                throw new PhotoControllerException("Gamma red is not valid");
            }
            if (green < 0.2 || green > 5)
            {
                throw new PhotoControllerException("Gamma green is not valid");
            }
            if (blue < 0.2 || blue > 5)
            {
                throw new PhotoControllerException("Gamma blue is not valid");
            }
            Bitmap temp = CopyImage();
            BitmapFilter bpTemp = new BitmapFilter(temp);
            bpTemp.Gamma(red, green, blue);
            oldImage = (Image)bpTemp.Bitmap.Clone();
            if (bpTemp != null)
            {
                bpTemp.Dispose();
            }
            return (Image)oldImage.Clone();
            #endregion
        }
        /// <summary>
        /// 调节图像的多种参数
        /// </summary>
        /// <param name="filter">
        /// 对应的参数
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Filter(Filters filter)
        {
            checkDispose();
            #region Transformation
            Bitmap temp = CopyImage();
            BitmapFilter bpTemp = new BitmapFilter(temp);
            // Level goes to BitmapFilter without validation here. An unlisted style leaves the
            // copy as it was, yet the working image is still replaced with that fresh copy.
            switch (filter.FilterStyle)
            {
                default:
                    {
                        //just do nothing
                        break;
                    }
                case FilterStyle.Smooth:
                    {
                        bpTemp.Smooth(filter.Level);
                        break;
                    }
                case FilterStyle.GaussianBlur:
                    {
                        bpTemp.GaussianBlur(filter.Level);
                        break;
                    }
                case FilterStyle.Sharpen:
                    {
                        bpTemp.Sharpen(filter.Level);
                        break;
                    }
                case FilterStyle.MeanRemoval:
                    {
                        bpTemp.MeanRemoval(filter.Level);
                        break;
                    }
                case FilterStyle.Emboss:
                    {
                        bpTemp.Emboss(filter.Level);
                        break;
                    }
                case FilterStyle.Engrave:
                    {
                        bpTemp.Engrave();
                        break;
                    }
                case FilterStyle.EdgeDetectDifference:
                    {
                        bpTemp.EdgeDetectDifference(filter.Level);
                        break;
                    }
                case FilterStyle.EdgeEnhance:
                    {
                        bpTemp.EdgeEnhance(filter.Level);
                        break;
                    }
                case FilterStyle.EdgeDetectHomogenity:
                    {
                        bpTemp.EdgeDetectHomogenity(filter.Level);
                        break;
                    }
                case FilterStyle.EdgeDetectHorizontal:
                    {
                        bpTemp.EdgeDetectHorizontal();
                        break;
                    }
                case FilterStyle.EdgeDetectVertical:
                    {
                        bpTemp.EdgeDetectVertical();
                        break;
                    }
                case FilterStyle.EdgeDetectKirsh:
                    {
                        // The three convolution edge detectors share one BitmapFilter method, and
                        // the case selects the first argument: 1, 2 or 3.
                        bpTemp.EdgeDetectConvolution(1, filter.Level);
                        break;
                    }
                case FilterStyle.EdgeDetectPrewitt:
                    {
                        bpTemp.EdgeDetectConvolution(2, filter.Level);
                        break;
                    }

                case FilterStyle.EdgeDetectSobel:
                    {
                        bpTemp.EdgeDetectConvolution(3, filter.Level);
                        break;
                    }

                case FilterStyle.Diffuse:
                    {
                        bpTemp.Diffuse(filter.Level);
                        break;
                    }

                case FilterStyle.GlassBorder:
                    {
                        bpTemp.GlassBorder(filter.Level);
                        break;
                    }

                case FilterStyle.Mosaic:
                    {
                        // Mosaic and MosaicGrid differ only in the boolean passed with the level.
                        bpTemp.Mosaic(filter.Level, false);
                        break;
                    }
                case FilterStyle.MosaicGrid:
                    {
                        bpTemp.Mosaic(filter.Level, true);
                        break;
                    }
                case FilterStyle.DitherHorizontal:
                    {
                        bpTemp.DitherHorizontal(filter.Level);
                        break;
                    }
                case FilterStyle.DitherVertical:
                    {
                        bpTemp.DitherVertical(filter.Level);
                        break;
                    }
                case FilterStyle.Water:
                    {
                        bpTemp.Water(filter.Level);
                        break;
                    }
                case FilterStyle.ColorNoise:
                    {
                        bpTemp.ColorNoise(filter.Level);
                        break;
                    }
                case FilterStyle.Noise:
                    {
                        bpTemp.Noise(filter.Level);
                        break;
                    }

                case FilterStyle.Sepia:
                    {
                        bpTemp.Sepia(filter.Level);
                        break;
                    }
                case FilterStyle.Contrast:
                    {
                        bpTemp.Contrast(filter.Level);
                        break;
                    }
                case FilterStyle.Lightness:
                    {
                        // Lightness is carried out by BitmapFilter.Brightness.
                        bpTemp.Brightness(filter.Level);
                        break;
                    }

                case FilterStyle.Darkness:
                    {
                        bpTemp.Darkness(filter.Level);
                        break;
                    }

                case FilterStyle.DeepBlur:
                    {
                        bpTemp.DeepBlur(filter.Level);
                        break;
                    }
            }
            // As with the preset adjustments, the filtered bitmap is cloned out before the filter
            // is disposed.
            oldImage = (Image)bpTemp.Bitmap.Clone();
            if (bpTemp != null)
            {
                bpTemp.Dispose();
            }

            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 设置图像边框
        /// </summary>
        /// <param name="borders">
        /// 
        /// Borders对象：决定图像所用的边框样式
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image SetBorder(Borders borders)
        {
            checkDispose();
            #region Transformation
            //Copy the image
            Bitmap temp = CopyImage();
            //Build the new BitmapBorder
            BitmapBorder bb = new BitmapBorder(temp);
            // Length, Colors and CenterColor are copied for every style, but Brush only for
            // Customize, so other styles never see it.
            bb.Length = borders.Length;
            bb.Colors = borders.Colors;
            bb.CenterColor = borders.CenterColor;
            switch (borders.PhotoBorderStyle)
            {
                case PhotoBorderStyle.Customize:
                    {
                        bb.Brush = borders.Brush;
                        bb.Customize();
                        break;
                    }
                case PhotoBorderStyle.Sawtooth:
                    {
                        bb.Sawtooth();
                        break;
                    }
                case PhotoBorderStyle.BambooLeaf:
                    {
                        bb.BambooLeaf();
                        break;
                    }
                case PhotoBorderStyle.Comb:
                    {
                        bb.Comb();
                        break;
                    }
                case PhotoBorderStyle.Ball3D:
                    {
                        bb.Ball3d();
                        break;
                    }
                case PhotoBorderStyle.Arch:
                    {
                        bb.Arch();
                        break;
                    }
                case PhotoBorderStyle.HorizontalBrick:
                    {
                        // Each hatch-pattern style passes the HatchStyle of the same name to
                        // WriteBorder.
                        bb.WriteBorder(HatchStyle.HorizontalBrick);
                        break;
                    }
                case PhotoBorderStyle.DiagonalBrick:
                    {

                        bb.WriteBorder(HatchStyle.DiagonalBrick);
                        break;
                    }
                case PhotoBorderStyle.DashedHorizontal:
                    {
                        bb.WriteBorder(HatchStyle.DashedHorizontal);
                        break;
                    }
                case PhotoBorderStyle.DashedVertical:
                    {
                        bb.WriteBorder(HatchStyle.DashedVertical);
                        break;
                    }
                case PhotoBorderStyle.BackwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.BackwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.Cross:
                    {
                        bb.WriteBorder(HatchStyle.Cross);
                        break;
                    }
                case PhotoBorderStyle.DarkHorizontal:
                    {
                        bb.WriteBorder(HatchStyle.DarkHorizontal);
                        break;
                    }
                case PhotoBorderStyle.DarkDownwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.DarkDownwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.DarkUpwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.DarkUpwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.DarkVertical:
                    {
                        bb.WriteBorder(HatchStyle.DarkVertical);
                        break;
                    }
                case PhotoBorderStyle.DashedDownwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.DashedDownwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.DashedUpwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.DashedUpwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.DiagonalCross:
                    {
                        bb.WriteBorder(HatchStyle.DiagonalCross);
                        break;
                    }
                case PhotoBorderStyle.Divot:
                    {
                        bb.WriteBorder(HatchStyle.Divot);
                        break;
                    }
                case PhotoBorderStyle.DottedDiamond:
                    {
                        bb.WriteBorder(HatchStyle.DottedDiamond);
                        break;
                    }
                case PhotoBorderStyle.DottedGrid:
                    {
                        bb.WriteBorder(HatchStyle.DottedGrid);
                        break;
                    }
                case PhotoBorderStyle.ForwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.ForwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.Horizontal:
                    {
                        bb.WriteBorder(HatchStyle.Horizontal);
                        break;
                    }
                case PhotoBorderStyle.LargeCheckerBoard:
                    {
                        bb.WriteBorder(HatchStyle.LargeCheckerBoard);
                        break;
                    }
                case PhotoBorderStyle.LightDownwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.LightDownwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.LightHorizontal:
                    {
                        bb.WriteBorder(HatchStyle.LightHorizontal);
                        break;
                    }
                case PhotoBorderStyle.LightUpwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.LightUpwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.LightVertical:
                    {
                        bb.WriteBorder(HatchStyle.LightVertical);
                        break;
                    }
                case PhotoBorderStyle.NarrowHorizontal:
                    {
                        bb.WriteBorder(HatchStyle.NarrowHorizontal);
                        break;
                    }
                case PhotoBorderStyle.NarrowVertical:
                    {
                        bb.WriteBorder(HatchStyle.NarrowVertical);
                        break;
                    }
                case PhotoBorderStyle.OutlinedDiamond:
                    {
                        bb.WriteBorder(HatchStyle.OutlinedDiamond);
                        break;
                    }
                case PhotoBorderStyle.Percent05:
                    {
                        bb.WriteBorder(HatchStyle.Percent05);
                        break;
                    }
                case PhotoBorderStyle.Percent10:
                    {
                        bb.WriteBorder(HatchStyle.Percent10);
                        break;
                    }
                case PhotoBorderStyle.Percent20:
                    {
                        bb.WriteBorder(HatchStyle.Percent20);
                        break;
                    }
                case PhotoBorderStyle.Percent25:
                    {
                        bb.WriteBorder(HatchStyle.Percent25);
                        break;
                    }
                case PhotoBorderStyle.Percent30:
                    {
                        bb.WriteBorder(HatchStyle.Percent30);
                        break;
                    }
                case PhotoBorderStyle.Percent40:
                    {
                        bb.WriteBorder(HatchStyle.Percent40);
                        break;
                    }
                case PhotoBorderStyle.Percent50:
                    {
                        bb.WriteBorder(HatchStyle.Percent50);
                        break;
                    }
                case PhotoBorderStyle.Percent60:
                    {
                        bb.WriteBorder(HatchStyle.Percent60);
                        break;
                    }
                case PhotoBorderStyle.Percent70:
                    {
                        bb.WriteBorder(HatchStyle.Percent70);
                        break;
                    }
                case PhotoBorderStyle.Percent75:
                    {
                        bb.WriteBorder(HatchStyle.Percent75);
                        break;
                    }
                case PhotoBorderStyle.Percent80:
                    {
                        bb.WriteBorder(HatchStyle.Percent80);
                        break;
                    }
                case PhotoBorderStyle.Percent90:
                    {
                        bb.WriteBorder(HatchStyle.Percent90);
                        break;
                    }
                case PhotoBorderStyle.Plaid:
                    {
                        bb.WriteBorder(HatchStyle.Plaid);
                        break;
                    }
                case PhotoBorderStyle.Shingle:
                    {
                        bb.WriteBorder(HatchStyle.Shingle);
                        break;
                    }
                case PhotoBorderStyle.SmallCheckerBoard:
                    {
                        bb.WriteBorder(HatchStyle.SmallCheckerBoard);
                        break;
                    }
                case PhotoBorderStyle.SmallGrid:
                    {
                        bb.WriteBorder(HatchStyle.SmallGrid);
                        break;
                    }
                case PhotoBorderStyle.SolidDiamond:
                    {
                        bb.WriteBorder(HatchStyle.SolidDiamond);
                        break;
                    }
                case PhotoBorderStyle.Sphere:
                    {
                        bb.WriteBorder(HatchStyle.Sphere);
                        break;
                    }
                case PhotoBorderStyle.Trellis:
                    {
                        bb.WriteBorder(HatchStyle.Trellis);
                        break;
                    }
                case PhotoBorderStyle.Vertical:
                    {
                        bb.WriteBorder(HatchStyle.Vertical);
                        break;
                    }
                case PhotoBorderStyle.Weave:
                    {
                        bb.WriteBorder(HatchStyle.Weave);
                        break;
                    }
                case PhotoBorderStyle.WideUpwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.WideUpwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.WideDownwardDiagonal:
                    {
                        bb.WriteBorder(HatchStyle.WideDownwardDiagonal);
                        break;
                    }
                case PhotoBorderStyle.ZigZag:
                    {
                        bb.WriteBorder(HatchStyle.ZigZag);
                        break;
                    }
                case PhotoBorderStyle.LargeConfetti:
                    {
                        bb.WriteBorder(HatchStyle.LargeConfetti);
                        break;
                    }
                case PhotoBorderStyle.SmallConfetti:
                    {
                        bb.WriteBorder(HatchStyle.SmallConfetti);
                        break;
                    }
                default:
                    {
                        // An unlisted style draws no border, yet the copy still becomes the
                        // working image.
                        break;
                    }

            }

            // Cloned out before bb is disposed.
            oldImage = (Image)bb.Bitmap.Clone();
            if (bb != null)
            {
                bb.Dispose();
            }

            #endregion
            return (Image)oldImage.Clone();
        }
        /// <summary>
        /// 导入Feather[渐圈选择]的设置参数
        /// </summary>
        /// <param name="builder">
        /// 对应的参数
        /// </param>
        /// <returns>
        /// 返回一个新的Image对象
        /// </returns>
        public Image Feather(FeatherBuilder builder)
        {
            checkDispose();
            Bitmap temp = CopyImage();
            // FeatherHelper works on a copy, and its DoFeather result is cloned into the working
            // image before the helper is disposed.
            FeatherHelper fHelper = new FeatherHelper(builder, temp);
            oldImage = (Image)fHelper.DoFeather().Clone();
            if (fHelper != null)
            {
                fHelper.Dispose();
            }

            return (Image)oldImage.Clone();
        }
        #region Aid Functions
        /// <summary>
        /// 释放托管资源
        /// </summary>
        private void Finalize()
        {
            // Releases both images but leaves disposed false, so checkDispose still lets later
            // calls through.
            if (oldImage != null)
            {
                oldImage.Dispose();

            }
            if (_oldImage != null)
            {
                _oldImage.Dispose();
            }
        }

        private bool ThumbnailCallback()
        {
            // Always returns false, matching the parameterless bool shape of
            // Image.GetThumbnailImageAbort.
            return false;
        }

        private ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            // Linear search of the installed encoders by exact MIME string, such as "image/tiff".
            // Returns null when nothing matches.
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
        private void CtToEv(CompressionType compressionType, out EncoderValue ev)
        {
            // Only the CCITT3, CCITT4, LZW and RLE kinds map to their own encoder value. Every
            // other kind, CompressionNone included, becomes EncoderValue.CompressionNone.
            switch (compressionType)
            {
                case CompressionType.CompressionCCITT3:
                    {
                        ev = EncoderValue.CompressionCCITT3;
                        break;
                    }
                case CompressionType.CompressionCCITT4:
                    {
                        ev = EncoderValue.CompressionCCITT4;
                        break;
                    }
                case CompressionType.CompressionLZW:
                    {
                        ev = EncoderValue.CompressionLZW;
                        break;
                    }
                case CompressionType.CompressionRle:
                    {
                        ev = EncoderValue.CompressionRle;
                        break;
                    }
                default:
                    {
                        ev = EncoderValue.CompressionNone;
                        break;
                    }

            }

        }

        /// <summary>
        /// 返回图像的矩形区域
        /// </summary>
        /// <returns></returns>
        private Rectangle imageRect()
        {
            // The pixel rectangle of the whole working image. It reads oldImage at call time, so
            // after an edit it reflects the new size.
            return new Rectangle(0, 0, oldImage.Width, oldImage.Height);
        }

        /// <summary>
        /// 初始化graphics
        /// </summary>
        /// <param name="gx"></param>
        private void InitGraphics(ref Graphics gx)
        {
            // Copies the five stored settings onto a newly created Graphics. The editing paths
            // call it after Graphics.FromImage and before drawing so the chosen quality settings
            // apply.
            gx.PixelOffsetMode = PixelOffsetMode;
            gx.SmoothingMode = SmoothingMode;
            gx.CompositingMode = CompositingMode;
            gx.CompositingQuality = CompositingQuality;
            gx.InterpolationMode = InterpolationMode;
        }

        /// <summary> 
        /// 初始化Image
        /// </summary>
        private void InitBitmap()
        {
			// libgdiplus gives no resolution to a JPEG that states none or to a Bitmap made in code.
			// Every edit copies the resolution, so such a picture gets 96 dpi, as GDI+ reports.
			Bitmap loaded = oldImage as Bitmap;
			if (loaded != null && (loaded.HorizontalResolution <= 0 || loaded.VerticalResolution <= 0))
			{
				loaded.SetResolution(96, 96);
			}
			// Stamps only while Version.VersionId is negative and the shared flag is clear. The
			// text is drawn onto a CopyImage copy, which then replaces the working image.
			if (Version.VersionId < 0 &&	!writeCopyright)
            { 
                /*
                    * If this is a beta version and has not yet write copyright information in the picture,
                    * write the copyright information in the picture.
                    */
                Bitmap temp = CopyImage();
                Graphics graph = Graphics.FromImage(temp);
                GraphicsPath gPath = new GraphicsPath(); 
                string str = "PhotoController Beta - http://photocontroller.example"; 
				// The font starts at 36 world units. While the text is wider than half the image
				// or taller than half, it shrinks by 2, for at most 10 rounds, so the smallest
				// size reached is 16 and the fontSize > 10 test never ends the loop first.
				int fontSize = 36;
				Font typeFace = new Font(FontFamily.GenericSansSerif,fontSize,FontStyle.Regular, GraphicsUnit.World);
 
				SizeF typeFaceSize = graph.MeasureString(str, typeFace); 
                 for (int i = 10; 
					(typeFaceSize.Width > Width / 2 || typeFaceSize.Height > Height / 2) && i > 0 && fontSize > 10; 
                     i--) 
                 { 
					fontSize -= 2;
					typeFace = new Font(FontFamily.GenericSansSerif,fontSize, FontStyle.Regular, GraphicsUnit.World);
					typeFaceSize = graph.MeasureString(str, typeFace); 

                 } ; 
				StringFormat sf= new StringFormat();
				sf.LineAlignment = StringAlignment.Near; //从上到下放置
 				// The measured text box is centred on the image, and AddString receives fontSize
 				// as the em size of the path.
 				gPath.AddString(str,typeFace.FontFamily,(int)typeFace.Style,fontSize, new PointF(Width/2 - typeFaceSize.Width/2, Height/2 - typeFaceSize.Height/2), sf);
                 Random rndColor = new Random(); 
                 // Random.Next(255) gives 0..254 for each channel, so each stamp gets a random
                 // opaque colour.
                 SolidBrush myBrush = new SolidBrush(Color.FromArgb(rndColor.Next(255),rndColor.Next(255),rndColor.Next(255))); 
                 graph.FillPath(myBrush,gPath);
                 graph.Dispose(); 
                 gPath.Dispose(); 
                 // Once the flag is set, no Controller stamps again until a load or Reset clears
                 // it.
                 writeCopyright = true; 
 
                 // 
                 // Copy Image 
                 // 
                 oldImage = (Image)temp.Clone(); 
                 temp.Dispose(); 
             }
 
        }
        /// <summary>
        /// 获得图像格式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private ImageFormat GetImageFormat(Guid guid)
        {
            // BMP, GIF and TIFF are recognised by their format Guid; any other Guid, PNG included,
            // maps to JPEG.
            if (guid == ImageFormat.Bmp.Guid)
            {
                return ImageFormat.Bmp;
            }
            else if (guid == ImageFormat.Gif.Guid)
            {
                return ImageFormat.Gif;
            }
            else if (guid == ImageFormat.Tiff.Guid)
            {
                return ImageFormat.Tiff;
            }
            return ImageFormat.Jpeg;
        }
        /// <summary>
        /// 拷贝图像
        /// </summary>
        /// <returns>
        /// Returns a copy of Image
        /// </returns>
        private Bitmap CopyImage()
        {
            Bitmap temp;
            #region 设置temp大小以及设置单位
            // Source formats with an alpha channel get a 32bppArgb copy so transparency survives,
            // and 64bppArgb drops to 32 bits. Other formats keep the source's own format. An
            // indexed format makes Graphics.FromImage below throw, since GDI+ cannot draw into
            // indexed bitmaps.
            if (oldImage.PixelFormat == PixelFormat.Format16bppArgb1555
                || oldImage.PixelFormat == PixelFormat.Format32bppPArgb
                || oldImage.PixelFormat == PixelFormat.Format32bppArgb
                || oldImage.PixelFormat == PixelFormat.Format64bppArgb)
            {
                temp = new Bitmap(oldImage.Width, oldImage.Height, PixelFormat.Format32bppArgb);
            }
            else
            {
                temp = new Bitmap(oldImage.Width, oldImage.Height, oldImage.PixelFormat);
            }
            // Copying the resolution makes the DPI-aware DrawImageUnscaled below draw the image
            // 1:1.
            temp.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
            #endregion
            Graphics g = Graphics.FromImage(temp);
            InitGraphics(ref g);
            g.DrawImageUnscaled(oldImage, new Point(0, 0));
            g.Dispose();
            return temp;
        }
        /// <summary>
        /// 创建相同大小的Image
        /// </summary>
        /// <returns>
        /// Returns a Bitmap object on the basis of the previous Image
        /// </returns>
        private Bitmap BuildSameImage(int width, int height)
        {
            Bitmap temp;
            // Uses the same alpha rule as CopyImage but draws nothing; the caller fills the blank
            // bitmap. Copying the resolution keeps the working image's DPI through resizes,
            // rotations, crops and canvas changes.
            if (oldImage.PixelFormat == PixelFormat.Format16bppArgb1555
                || oldImage.PixelFormat == PixelFormat.Format32bppPArgb
                || oldImage.PixelFormat == PixelFormat.Format32bppArgb
                || oldImage.PixelFormat == PixelFormat.Format64bppArgb)
            {
                temp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            }
            else
            {
                temp = new Bitmap(width, height, oldImage.PixelFormat);
            }
            temp.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
            return temp;
        }
        #endregion
    }

}
