// Stands in for Silverlight's System.Windows.Media (and its Imaging and Effects): brushes,
// transforms, images and shader effects as plain values; nothing is decoded or drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace System.Windows.Media
{
    /// <summary>
    /// Silverlight's Stretch also has UniformToFill, which this stub leaves out.
    /// </summary>
    public enum Stretch { None, Fill, Uniform }

    public abstract class ImageSource : DependencyObject { }

    public abstract class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
        public SolidColorBrush(Color color) => Color = color;
        public override string ToString() => Color.ToString();
    }

    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color Orange => Color.FromArgb(255, 255, 165, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
    }

    public abstract class Transform : DependencyObject { }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public abstract class Projection : DependencyObject { }

    public sealed class PlaneProjection : Projection
    {
        public double CenterOfRotationX { get; set; }
        public double CenterOfRotationY { get; set; }
        public double CenterOfRotationZ { get; set; }
        public double RotationX { get; set; }
        public double RotationY { get; set; }
        public double RotationZ { get; set; }
    }

    public sealed class PointCollection : Collection<Point> { }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Silverlight's BitmapCreateOptions also has IgnoreImageCache and BackgroundCreation, which
    /// this stub leaves out.
    /// </summary>
    public enum BitmapCreateOptions { None, DelayCreation }

    /// <summary>An image by its address, or one set from downloaded bytes (kept, not decoded).</summary>
    public sealed class BitmapImage : ImageSource
    {
        public Uri UriSource { get; }
        private byte[] bytes;
        public BitmapCreateOptions CreateOptions { get; set; } = BitmapCreateOptions.DelayCreation;
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) => UriSource = uriSource;
        public void SetSource(Stream streamSource)
        {
            using MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            bytes = copy.ToArray();
        }
        public override string ToString() => UriSource?.OriginalString ?? $"downloaded {bytes?.Length} bytes";
    }
}

namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject { }

    /// <summary>Holds the values of the shader's registers ("c0", "s0", ...) where the renderer would read them.</summary>
    public sealed class PixelShader : DependencyObject
    {
        public Dictionary<string, object> Registers { get; } = new Dictionary<string, object>();
    }

    public abstract class ShaderEffect : Effect
    {
        public PixelShader PixelShader { get; protected set; }
        protected void UpdateShaderValue(DependencyProperty dp)
        {
            object value = GetValue(dp);
            dp.Metadata?.Callback?.Invoke(this, new DependencyPropertyChangedEventArgs(value, value));
        }
        private static PropertyChangedCallback ToRegister(string register) =>
            (d, e) => { if (((ShaderEffect)d).PixelShader is PixelShader shader) shader.Registers[register] = e.NewValue; };
        protected static PropertyChangedCallback PixelShaderConstantCallback(int register) => ToRegister("c" + register);
        protected static DependencyProperty RegisterPixelShaderSamplerProperty(string dpName, Type ownerType, int samplerRegisterIndex) =>
            DependencyProperty.Register(dpName, typeof(Brush), ownerType, new PropertyMetadata(null, ToRegister("s" + samplerRegisterIndex)));
    }
}
