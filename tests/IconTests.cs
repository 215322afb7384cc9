using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class IconTests
{
    [Fact]
    public void EachClickShowsTheNextBall()
    {
        // icon loads its balls by relative name, as from its Main, which sets the program's folder first.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        using (icons.icon window = new icons.icon())
        {
            window.Show();
            Button button = window.Controls.OfType<Button>().Single();
            Assert.Equal(3, button.ImageList.Images.Count);
            Assert.Equal(0, button.ImageIndex);
            foreach (int next in new[] { 1, 2, 0 })
            {
                button.PerformClick();
                Assert.Equal(next, button.ImageIndex);
            }
        }
    }
}
