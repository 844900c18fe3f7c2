/*
 * Uses the same ShaderEffect wrapper pattern for a shader that the caller supplies. Input is
 * sampler 0, Center is constant register c0 and Bluramount is c1, and each is copied to the shader
 * whenever its property changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QXSceneEditor.Shader
{
    public class ZoomBlur : ShaderEffect
    {

        public static DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(ZoomBlur), 0);

        /// <summary>
        /// A Point constant reaches the shader as a two-component value in c0; its default is (0,
        /// 0).
        /// </summary>
        public static DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point), typeof(ZoomBlur), new PropertyMetadata(new Point(), ShaderEffect.PixelShaderConstantCallback(0)));

        public static DependencyProperty BluramountProperty = DependencyProperty.Register("Bluramount", typeof(double), typeof(ZoomBlur), new PropertyMetadata(0d, ShaderEffect.PixelShaderConstantCallback(1)));

        public ZoomBlur(PixelShader shader)
        {
            this.PixelShader = shader;
            // Registers are pushed once at construction so the shader receives the defaults before
            // any property is set.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(CenterProperty);
            this.UpdateShaderValue(BluramountProperty);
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

        public virtual Point Center
        {
            get
            {
                return (Point)this.GetValue(CenterProperty);
            }
            set
            {
                this.SetValue(CenterProperty, value);
            }
        }

        public virtual double Bluramount
        {
            get
            {
                return (double)this.GetValue(BluramountProperty);
            }
            set
            {
                this.SetValue(BluramountProperty, value);
            }
        }
    }
}
