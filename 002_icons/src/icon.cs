// icons.cs - illustrates the ImageList class.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace icons
{
public class icon : Form
{
   public static void Main()
   {
      // Image.FromFile below uses bare file names, which resolve against the current directory, so
      // it is set to the program's folder before the form is built.
      System.IO.Directory.SetCurrentDirectory (Application.StartupPath);
      Application.Run (new icon());
   }

   public icon()
   {
      ImageList list = new ImageList();
      list.Images.Add (Image.FromFile ("redball.ico"));
      list.Images.Add (Image.FromFile ("greenball.ico"));
      list.Images.Add (Image.FromFile ("blueball.ico"));

      Button cmd = new Button();
      cmd.Parent = this;
      cmd.Bounds = new Rectangle (10, 10, 200, 50);
      cmd.Text = "Click Me!";
      cmd.ImageList = list;
      // Index 0 is the first icon added, so the button starts with the red ball.
      cmd.ImageIndex = 0;

      cmd.Click += new EventHandler (OnClick);
   }

   void OnClick (object sender, EventArgs e)
   {
      Button cmd = (Button) sender;
      // Each click steps the index by one and wraps at three: 0 to 1, 1 to 2, 2 to 0, cycling red,
      // green, blue.
      cmd.ImageIndex = ++cmd.ImageIndex % 3;
   }
}
}
