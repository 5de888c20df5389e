// Stand-in for the Android head's start: loads the app as the phone does, prints the texts of the
// labels on the screen that opens, and exits.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FormsHost
{
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            foreach (Label label in Labels(Host.VisiblePage))
                Console.WriteLine(label.Text);
        }

        static IEnumerable<Label> Labels(Element element)
        {
            if (element is Label label)
                yield return label;
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (Label inner in Labels(child))
                    yield return inner;
        }
    }
}
