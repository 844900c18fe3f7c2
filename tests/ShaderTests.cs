/*
 * Checks the four effect wrappers against their own PixelShader. The input brush goes to sampler
 * register s0, and each numeric or point property goes to a constant register c0, c1 and so on in
 * a fixed order. BandedSwirl and Magnify also show that registers are filled at construction,
 * before any property is set.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using QXSceneEditor.Shader;
using Xunit;

namespace QXSceneEditor.Tests
{
    public class ShaderTests
    {
        [Fact]
        public void EffectsPushDefaultsAndChangesIntoTheirRegisters()
        {
            PixelShader swirl = new PixelShader(), disk = new PixelShader(), magnify = new PixelShader(), zoom = new PixelShader();
            Brush input = new SolidColorBrush(Colors.Red);
            var bandedSwirl = new BandedSwirl(swirl);
            // Right after construction the registers already hold defaults: no input, the origin
            // point, and zeros.
            Assert.Equal(new object[] { null, new Point(), 0.0, 0.0 }, new[] { swirl.Registers["s0"], swirl.Registers["c0"], swirl.Registers["c1"], swirl.Registers["c2"] });
            bandedSwirl.Input = input; bandedSwirl.Center = new Point(1, 2); bandedSwirl.Spiralstrength = 3; bandedSwirl.Distancethreshold = 4;
            // Each setter writes straight through: Center to c0, Spiralstrength to c1 and
            // Distancethreshold to c2.
            Assert.Equal(new object[] { input, new Point(1, 2), 3.0, 4.0 }, new[] { swirl.Registers["s0"], swirl.Registers["c0"], swirl.Registers["c1"], swirl.Registers["c2"] });

            // Values set in the initializer land in c0 to c2 in the order Discradius, Width,
            // Height.
            var poissonDisk = new GrowablePoissonDisk(disk) { Input = input, Discradius = 1, Width = 2, Height = 3 };
            Assert.Equal(new object[] { input, 1.0, 2.0, 3.0 }, new[] { disk.Registers["s0"], disk.Registers["c0"], disk.Registers["c1"], disk.Registers["c2"] });

            var magnifier = new Magnify(magnify);
            // Four registers exist before any property is assigned.
            Assert.Equal(4, magnify.Registers.Count);
            magnifier.Input = input; magnifier.Radii = new Point(1, 1); magnifier.Center = new Point(2, 2); magnifier.Amount = 3;
            Assert.Equal(new object[] { input, new Point(1, 1), new Point(2, 2), 3.0 }, new[] { magnify.Registers["s0"], magnify.Registers["c0"], magnify.Registers["c1"], magnify.Registers["c2"] });

            var zoomBlur = new ZoomBlur(zoom) { Input = input, Center = new Point(1, 2), Bluramount = 3 };
            // ZoomBlur uses only two constant registers: c0 for Center and c1 for Bluramount.
            Assert.Equal(new object[] { input, new Point(1, 2), 3.0 }, new[] { zoom.Registers["s0"], zoom.Registers["c0"], zoom.Registers["c1"] });
        }
    }
}
