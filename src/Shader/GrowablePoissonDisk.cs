/*
 * Wraps a compiled PixelShader that the caller supplies as a ShaderEffect. It passes the rendered
 * element in as sampler Input and three double values as pixel-shader constants. Each property's
 * callback copies its value into the shader register given by its index, so setting the property
 * is enough to update the effect.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QXSceneEditor.Shader
{
    public class GrowablePoissonDisk : ShaderEffect
    {

        public static DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrowablePoissonDisk), 0);

        /// <summary>
        /// Goes to constant register c0, and Width and Height below go to c1 and c2, so these
        /// indices must match the shader's register layout.
        /// </summary>
        public static DependencyProperty DiscradiusProperty = DependencyProperty.Register("Discradius", typeof(double), typeof(GrowablePoissonDisk), new PropertyMetadata(0d, ShaderEffect.PixelShaderConstantCallback(0)));

        public static DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(GrowablePoissonDisk), new PropertyMetadata(0d, ShaderEffect.PixelShaderConstantCallback(1)));

        public static DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(GrowablePoissonDisk), new PropertyMetadata(0d, ShaderEffect.PixelShaderConstantCallback(2)));

        public GrowablePoissonDisk(PixelShader shader)
        {
            this.PixelShader = shader;
            // Pushing every property once sends the defaults, 0 for the doubles, to the shader
            // before any setter runs.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(DiscradiusProperty);
            this.UpdateShaderValue(WidthProperty);
            this.UpdateShaderValue(HeightProperty);
        }
        public virtual Brush Input
        {
            get
            {
                return (Brush)this.GetValue(InputProperty);
            }
            set
            {
                this.SetValue(InputProperty, value);
            }
        }

        public virtual double Discradius
        {
            get
            {
                return (double)this.GetValue(DiscradiusProperty);
            }
            set
            {
                this.SetValue(DiscradiusProperty, value);
            }
        }

        /// <summary>
        /// This Width is only a shader constant and has no effect on layout.
        /// </summary>
        public virtual double Width
        {
            get
            {
                return (double)this.GetValue(WidthProperty);
            }
            set
            {
                this.SetValue(WidthProperty, value);
            }
        }

        public virtual double Height
        {
            get
            {
                return (double)this.GetValue(HeightProperty);
            }
            set
            {
                this.SetValue(HeightProperty, value);
            }
        }
    }
}
