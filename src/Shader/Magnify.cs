/*
 * Wraps a caller-supplied pixel shader as an effect that takes one sampled Input brush and three
 * constants: Radii in register 0, Center in register 1 and Amount in register 2. Each property's
 * metadata callback copies its new value into its register whenever it changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QXSceneEditor.Shader
{
    public class Magnify : ShaderEffect
    {
        /// <summary>
        /// The shader is supplied already loaded, and its registers must match the numbers
        /// registered below.
        /// </summary>
        public Magnify(PixelShader shader)
        {
            PixelShader = shader;

            // Update each DependencyProperty that's registered with a shader register.  This
            // is needed to ensure the shader gets sent the proper default value.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(RadiiProperty);
            UpdateShaderValue(CenterProperty);
            UpdateShaderValue(AmountProperty);
        }

        #region Public Properties

        /// <summary>
        /// Input is bound to sampler register 0.
        /// </summary>
        public static DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(Magnify), 0);
        public virtual Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
        /// <summary>
        /// Radii is a Point and is sent to constant register 0 as two floats. Its default is (0,0).
        /// </summary>
        public static DependencyProperty RadiiProperty = DependencyProperty.Register("Radii", typeof(Point), typeof(Magnify), new PropertyMetadata(new Point(), PixelShaderConstantCallback(0)));
        public virtual Point Radii
        {
            get { return (Point)GetValue(RadiiProperty); }
            set { SetValue(RadiiProperty, value); }
        }
        /// <summary>
        /// Center goes to constant register 1, also as two floats.
        /// </summary>
        public static DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point), typeof(Magnify), new PropertyMetadata(new Point(), PixelShaderConstantCallback(1)));
        public virtual Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
        /// <summary>
        /// A double sent to constant register 2, with a default of 0.0.
        /// </summary>
        public static DependencyProperty AmountProperty = DependencyProperty.Register("Amount", typeof(double), typeof(Magnify), new PropertyMetadata(0.0, PixelShaderConstantCallback(2)));
        public virtual double Amount
        {
            get { return (double)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        #endregion
    }
}
