namespace QXSceneEditor.Shader
{
    /// <summary>
    /// Disk blur effect whose sampler and constant registers must match the compiled shader passed
    /// to the constructor.
    /// </summary>
    public class GrowablePoissonDisk : System.Windows.Media.Effects.ShaderEffect
    {

        /// <summary>
        /// Input is bound to sampler register 0, the texture the shader reads from.
        /// </summary>
        public static System.Windows.DependencyProperty InputProperty = System.Windows.Media.Effects.ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(QXSceneEditor.Shader.GrowablePoissonDisk), 0);

        /// <summary>
        /// Discradius goes to constant register 0, Width to 1 and Height to 2, and these indices
        /// must agree with the shader's register layout.
        /// </summary>
        public static System.Windows.DependencyProperty DiscradiusProperty = System.Windows.DependencyProperty.Register("Discradius", typeof(double), typeof(QXSceneEditor.Shader.GrowablePoissonDisk), new System.Windows.PropertyMetadata((object)0d, System.Windows.Media.Effects.ShaderEffect.PixelShaderConstantCallback(0)));

        /// <summary>
        /// Width and Height here are values handed to the shader, not a layout size of any element.
        /// </summary>
        public static System.Windows.DependencyProperty WidthProperty = System.Windows.DependencyProperty.Register("Width", typeof(double), typeof(QXSceneEditor.Shader.GrowablePoissonDisk), new System.Windows.PropertyMetadata((object)0d, System.Windows.Media.Effects.ShaderEffect.PixelShaderConstantCallback(1)));

        public static System.Windows.DependencyProperty HeightProperty = System.Windows.DependencyProperty.Register("Height", typeof(double), typeof(QXSceneEditor.Shader.GrowablePoissonDisk), new System.Windows.PropertyMetadata((object)0d, System.Windows.Media.Effects.ShaderEffect.PixelShaderConstantCallback(2)));

        public GrowablePoissonDisk(System.Windows.Media.Effects.PixelShader shader)
        {
            this.PixelShader = shader;
            // The constant callbacks fire only on change, so these calls are what load the default
            // values into the shader registers when the effect is built.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(DiscradiusProperty);
            this.UpdateShaderValue(WidthProperty);
            this.UpdateShaderValue(HeightProperty);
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

        public virtual double Discradius
        {
            get
            {
                return (double)this.GetValue(DiscradiusProperty);
            }
            set
            {
                this.SetValue(DiscradiusProperty, (object)value);
            }
        }

        public virtual double Width
        {
            get
            {
                return (double)this.GetValue(WidthProperty);
            }
            set
            {
                this.SetValue(WidthProperty, (object)value);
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
                this.SetValue(HeightProperty, (object)value);
            }
        }
}
}
