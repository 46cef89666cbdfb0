using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GradientMessageBox;
using HardwareInfo;
using Xunit;

public class HardwareAndBoxTests
{
    [Fact]
    public void FingerprintsTakeTheShapeOfTheirBuilders()
    {
        // C gives eight uppercase hex digits. B is the same digits with a dash after the fourth.
        string hex = (string)BinaryCodec.ColorConverter.CallWithFourFlagsC(true, true, true, true);
        Assert.Matches("^[0-9A-F]{8}$", hex);
        Assert.Equal(hex.Substring(0, 4) + "-" + hex.Substring(4), BinaryCodec.ColorConverter.CallWithFourFlagsB(true, true, true, true));
        // A repeat call gives the same value.
        Assert.Equal(hex, BinaryCodec.ColorConverter.CallWithFourFlagsC(true, true, true, true));
        Assert.NotEqual(hex, BinaryCodec.ColorConverter.CallWithFourFlagsC(false, false, false, false));

        // With every flag false, A gives one four-digit group. With three flags set it gives four
        // groups, and the first group is the all-false one.
        string machineOnly = (string)BinaryCodec.ColorConverter.CallWithFourFlagsA(false, false, false, false);
        string[] groups = ((string)BinaryCodec.ColorConverter.CallWithFourFlagsA(true, false, true, true)).Split('-');
        Assert.Matches("^[0-9A-F]{4}$", machineOnly);
        Assert.Equal(4, groups.Length);
        Assert.Equal(machineOnly, groups[0]);

        string primary = (string)BinaryCodec.ColorConverter.CallWithFourFlagsD(true, true, true, true);
        string secondary = (string)BinaryCodec.ColorConverter.CallWithFourFlagsE(true, true, true, true);
        Assert.Matches("^[0-9A-F]{4}-[0-9A-F]{4}$", primary);
        Assert.Matches("^[0-9A-F]{4}-[0-9A-F]{4}$", secondary);
        // D and E have the same shape but must differ from each other and from B.
        Assert.NotEqual(primary, secondary);
        Assert.NotEqual(primary, BinaryCodec.ColorConverter.CallWithFourFlagsB(true, true, true, true));
        Assert.NotNull(BinaryCodec.ColorConverter.GetFirstDiskName());
    }

    [Fact]
    public void MessageBoxPaintsTheGradientUnderItsLabelsAndOkClosesIt()
    {
        MessageBoxForm box = new MessageBoxForm();
        box.MessageBoxCaption = "caption";
        box.MessageBoxText = "text";
        box.MessageBoxGradientBegin = Color.Red;
        box.MessageBoxGradientEnd = Color.Blue;
        // The form is shown so that its controls exist and are laid out before being drawn.
        box.Show();
        Control panel = box.Controls[0];
        // Labels come in control order: the text label first, then the caption.
        Assert.Equal(new[] { "text", "caption" }, panel.Controls.OfType<Label>().Select(label => label.Text));

        Bitmap picture = new Bitmap(panel.Width, panel.Height);
        panel.DrawToBitmap(picture, new Rectangle(0, 0, panel.Width, panel.Height));
        // Pixels are sampled 2 px inside each edge at mid-height. The thresholds allow some
        // blending but still need the begin colour on the left and the end colour on the right.
        Color left = picture.GetPixel(2, panel.Height / 2);
        Color right = picture.GetPixel(panel.Width - 3, panel.Height / 2);
        Assert.True(left.R > 200 && left.B < 60, left.ToString());
        Assert.True(right.B > 200 && right.R < 60, right.ToString());

        panel.Controls.OfType<Button>().Single().PerformClick();
        // The OK button must dispose the form, not just hide it.
        Assert.True(box.IsDisposed);
    }
}
