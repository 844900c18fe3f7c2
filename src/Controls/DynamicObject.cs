/*
 * Adds two services to GameBase: converting points between window pixels and a grid that may be
 * drawn as rotated diamonds, and loading images with a placeholder until they arrive. The
 * coordinate methods take the same angle and grid size; GetWindowCoordinate maps grid to window,
 * and the other two invert it. SetImage records, per object, which image paths are pending or
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Net;

namespace QXSceneEditor.Controls
{
    public abstract class DynamicObject : GameBase
    {
        #region 坐标变换
        /// <summary>
        /// 将角度转换为弧度
        /// </summary>
        /// <param name="angle">角度</param>
        /// <returns>弧度</returns>
        public double GetRadian(double angle)
        {
            return angle * Math.PI / 180;
        }
        /// <summary>
        /// Truncating inverse of GetWindowCoordinate: the (int) casts drop fractions toward zero,
        /// so 2.9 gives cell 2 and -0.9 gives 0.
        /// </summary>
        public Point GetGameCoordinate(double angle, Point p, double gridSize)
        {
            // Angle 0 needs its own branch because the general formula divides by Math.Sin(r),
            // which is 0 there.
            if (angle == 0)
            {
                return new Point((int)(p.X / gridSize), (int)(p.Y / gridSize));
            }
            else
            {
                double r = GetRadian(angle);
                // At 45 degrees with gridSize 10, window point (7.071, 21.21) gives (15 + 5) / 10
                // = 2 and (15 - 5) / 10 = 1, undoing GetWindowCoordinate for (2, 1).
                return new Point((int)((p.Y / (2 * Math.Cos(r)) + p.X / (2 * Math.Sin(r))) / gridSize), (int)((p.Y / (2 * Math.Cos(r)) - p.X / (2 * Math.Sin(r))) / gridSize));
            }
        }
        public Point GetAccurateGameCoordinate(double angle, Point p, double gridSize)
        {
            if (angle == 0)
            {
                return new Point(p.X / gridSize, p.Y / gridSize);
            }
            else
            {
                double r = GetRadian(angle);
                return new Point((p.Y / (2 * Math.Cos(r)) + p.X / (2 * Math.Sin(r))) / gridSize, (p.Y / (2 * Math.Cos(r)) - p.X / (2 * Math.Sin(r))) / gridSize);
            }
        }
        /// <summary>
        /// 将游戏世界的坐标换成窗口坐标系
        /// </summary>
        /// <param name="angle">角度</param>
        /// <param name="p">游戏世界坐标</param>
        /// <param name="gridSize">菱形方格的大小</param>
        /// <returns></returns>
        public Point GetWindowCoordinate(double angle, Point p, double gridSize)
        {
            if (angle == 0)
            {
                return new Point(p.X * gridSize, p.Y * gridSize);
            }
            else
            {
                double r = GetRadian(angle);
                // X-Y sets the horizontal offset and X+Y the vertical one, so grid point (2, 1) at
                // 45 degrees with size 10 lands at (7.071, 21.21).
                return new Point((p.X - p.Y) * Math.Sin(r) * gridSize, (p.X + p.Y) * Math.Cos(r) * gridSize);
            }
        }
        #endregion
        #region 下载
        /// <summary>
        /// 下载过的图片
        /// </summary>
        private Dictionary<string, bool> downLoadImages = new Dictionary<string, bool>();
        /// <summary>
        /// 下载图片的帮助函数
        /// </summary>
        /// <param name="image">图片指针</param>
        /// <param name="uri">图片路径</param>
        /// <param name="legend">未下载之前的图片路径</param>
        public void SetImage(Image image, string uri, string legend)
        {
            if (downLoadImages.ContainsKey(uri))
            {
                // While a path is pending this image shows the legend, and only the image from the
                // first call is swapped by the completion handler, so this one keeps the legend
                // until SetImage is called for it again.
                if (!downLoadImages[uri])
                {
                    image.Stretch = Stretch.Fill;
                    image.Source = GetImage(legend);
                }
                else
                {
                    image.Stretch = Stretch.None;
                    image.Source = GetImage(uri);
                }
            }
            else
            {
                WebClient client = new WebClient();
                client.OpenReadCompleted += (s, e) =>
                {
                    // A failed download is forgotten, so the legend stays and a later call tries
                    // again.
                    if (e.Error != null)
                    {
                        downLoadImages.Remove(uri);
                        return;
                    }
                    // 图片读取完成：把它作为照片源
                    BitmapImage newImage = new BitmapImage();
                    newImage.SetSource(e.Result);
                    image.Stretch = Stretch.None;
                    image.Source = newImage;
                    downLoadImages[uri] = true;
                };
                client.OpenReadAsync(new System.Uri(WebPath(uri), UriKind.Relative), uri);
                image.Source = GetImage(legend);
                image.Stretch = Stretch.Fill;
                downLoadImages.Add(uri, false);
            }
        }
        #endregion
        /// <summary>
        /// 记录时间
        /// </summary>
        internal DispatcherTimer Heart = new DispatcherTimer();
    }
}
