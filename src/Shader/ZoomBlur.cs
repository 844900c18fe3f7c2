namespace QXSceneEditor.Shader
{
    /// <summary>
    /// Zoom blur effect whose sampler and constant registers must match the compiled shader passed
    /// to the constructor.
    /// </summary>
    public class ZoomBlur : System.Windows.Media.Effects.ShaderEffect
    {

        public static System.Windows.DependencyProperty InputProperty = System.Windows.Media.Effects.ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(QXSceneEditor.Shader.ZoomBlur), 0);

        /// <summary>
        /// Center feeds shader constant register 0 and Bluramount feeds register 1, so these
        /// indices must agree with the shader's own layout.
        /// </summary>
        public static System.Windows.DependencyProperty CenterProperty = System.Windows.DependencyProperty.Register("Center", typeof(double), typeof(QXSceneEditor.Shader.ZoomBlur), new System.Windows.PropertyMetadata((object)0d, System.Windows.Media.Effects.ShaderEffect.PixelShaderConstantCallback(0)));

        public static System.Windows.DependencyProperty BluramountProperty = System.Windows.DependencyProperty.Register("Bluramount", typeof(double), typeof(QXSceneEditor.Shader.ZoomBlur), new System.Windows.PropertyMetadata((object)0d, System.Windows.Media.Effects.ShaderEffect.PixelShaderConstantCallback(1)));

        public ZoomBlur(System.Windows.Media.Effects.PixelShader shader)
        {
            this.PixelShader = shader;
            // The constant callbacks fire only when a value changes, so these calls are what push
            // the default values into the shader at construction.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(CenterProperty);
            this.UpdateShaderValue(BluramountProperty);
        }
        public virtual System.Windows.Media.Brush Input
        {
            get
            {
                return (System.Windows.Media.Brush)this.GetValue(InputProperty);
            }
            set
            {
                this.SetValue(InputProperty, (object)value);
            }
        }

        public virtual double Center
        {
            get
            {
                return (double)this.GetValue(CenterProperty);
            }
            set
            {
                this.SetValue(CenterProperty, (object)value);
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
                this.SetValue(BluramountProperty, (object)value);
            }
        }
    }
}
