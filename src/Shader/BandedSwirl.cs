/*
 * Wraps a caller-supplied pixel shader as an effect that takes one sampled Input brush and three
 * constants: Center in register 0, Spiralstrength in register 1 and Distancethreshold in register
 * 2. Each property's metadata callback copies its new value into its register whenever it changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QXSceneEditor.Shader
{
    public class BandedSwirl : ShaderEffect
    {
        /// <summary>
        /// The shader is supplied already loaded, and its registers must match the numbers
        /// registered below.
        /// </summary>
        public BandedSwirl(PixelShader shader)
        {
            PixelShader = shader;

            // Update each DependencyProperty that's registered with a shader register.  This
            // is needed to ensure the shader gets sent the proper default value.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(CenterProperty);
            UpdateShaderValue(SpiralstrengthProperty);
            UpdateShaderValue(DistancethresholdProperty);
        }

        #region Public Properties

        /// <summary>
        /// Input is bound to sampler register 0.
        /// </summary>
        public static DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(BandedSwirl), 0);
        public virtual Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
        /// <summary>
        /// Center is a Point and is sent to constant register 0 as two floats. Its default is
        /// (0,0).
        /// </summary>
        public static DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point), typeof(BandedSwirl), new PropertyMetadata(new Point(), PixelShaderConstantCallback(0)));
        public virtual Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
        /// <summary>
        /// A double sent to constant register 1, with a default of 0.0.
        /// </summary>
        public static DependencyProperty SpiralstrengthProperty = DependencyProperty.Register("Spiralstrength", typeof(double), typeof(BandedSwirl), new PropertyMetadata(0.0, PixelShaderConstantCallback(1)));
        public virtual double Spiralstrength
        {
            get { return (double)GetValue(SpiralstrengthProperty); }
            set { SetValue(SpiralstrengthProperty, value); }
        }
        /// <summary>
        /// A double sent to constant register 2, with a default of 0.0.
        /// </summary>
        public static DependencyProperty DistancethresholdProperty = DependencyProperty.Register("Distancethreshold", typeof(double), typeof(BandedSwirl), new PropertyMetadata(0.0, PixelShaderConstantCallback(2)));
        public virtual double Distancethreshold
        {
            get { return (double)GetValue(DistancethresholdProperty); }
            set { SetValue(DistancethresholdProperty, value); }
        }

        #endregion
    }
}
