using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PribeVio.MapDecoder;
using Xunit;

namespace Decoders.Tests
{
    public class MapDecoderTests : IDisposable
    {
        /// <summary>
        /// Class 'a' appears in both assemblies and both declare Total(int), so one trace name
        /// decodes twice; 'b' appears in one only.
        /// </summary>
        private const string Map = @"<ObfuscationMap>
  <Assembly name='Shop.Core'>
    <Namespace name='Shop.Billing'>
      <Class name='Invoice'>
        <Class name='a'/>
        <Method name='Total'><Parameter name='int'/></Method>
        <Method name='Add'><Parameter name='string'/><Parameter name='int'/></Method>
        <Field name='lines'/>
      </Class>
    </Namespace>
    <Class name='Startup'>
      <Class name='b'/>
      <Method name='Run'/>
    </Class>
  </Assembly>
  <Assembly name='Shop.Legacy'>
    <Namespace name='Old.Books'>
      <Class name='Ledger'>
        <Class name='a'/>
        <Method name='Total'><Parameter name='int'/></Method>
      </Class>
    </Namespace>
  </Assembly>
</ObfuscationMap>";

        private readonly string mapFile = Path.GetTempFileName();
        private readonly SearchForm form = new SearchForm();

        public MapDecoderTests()
        {
            File.WriteAllText(mapFile, Map);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(mapFile);
        }

        private RichTextBox Text => Forms.Get<RichTextBox>(form, "txtSearch");

        private CheckBox[] Toggles => Forms.Get<GroupBox>(form, "groupBox2").Controls.Cast<CheckBox>().ToArray();

        /// <summary>
        /// Calls the drop handler directly with the file-drop payload a real drag would deliver.
        /// </summary>
        private void Drop(params string[] files)
        {
            var data = new DataObject(DataFormats.FileDrop, files);
            Forms.Call(form, "SearchForm_DragDrop", form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        }

        [Fact]
        public void OpensTheMapPickedInTheDialogOrDropped()
        {
            Forms.PickFile(() => Forms.Call(form, "btnFilePick_Click", form, EventArgs.Empty), mapFile);
            Assert.Equal("Belbenia Stack-trace decoder - " + mapFile, form.Text);

            form.Text = "";
            Drop(mapFile);
            Assert.Equal("Belbenia Stack-trace decoder - " + mapFile, form.Text);
        }

        [Fact]
        public void RefusesTwoFilesAndKeepsTheMapWhenAFileIsNoMap()
        {
            Drop(mapFile);
            // Refusing two files must leave the map dropped just before still loaded.
            Assert.Equal("You can open only one file.", Forms.Message(() => Drop(mapFile, mapFile)));

            string notAMap = Path.GetTempFileName();
            File.WriteAllText(notAMap, "<Other/>");
            // A failed load keeps the earlier map, so the title and decoding below still use it.
            Assert.Equal("Map loading error occurred. Please select correct map file.", Forms.Message(() => Drop(notAMap)));
            File.Delete(notAMap);
            Assert.Equal("Belbenia Stack-trace decoder - " + mapFile, form.Text);
            // Setting the text alone triggers decoding; no button is pressed.
            Text.Text = "a.Add(string, int)";
            Assert.Equal("Shop.Billing.Invoice.Add(string, int)", Text.Text);
        }

        [Fact]
        public void DecodesEachReferenceFoundInOneAssembly()
        {
            Drop(mapFile);
            // Unknown references such as c.Save() stay as written, and a repeated reference is
            // decoded each time.
            Text.Text = "Unhandled exception in Main()\na.Add(string, int)\nc.Save()\na.Add(string, int)";
            Assert.Equal(
                "Unhandled exception in Main()\nShop.Billing.Invoice.Add(string, int)\nc.Save()\nShop.Billing.Invoice.Add(string, int)",
                Text.Text);
            // With matches from one assembly only, the toggle box stays hidden.
            Assert.False(Forms.Get<GroupBox>(form, "groupBox2").Visible);
        }

        [Fact]
        public void ShowsAToggleAndAColouredNameForEachAssembly()
        {
            Drop(mapFile);
            Text.Text = "a.Total(int)";

            Assert.True(Forms.Get<GroupBox>(form, "groupBox2").Visible);
            Assert.Equal(new[] { "Shop.Core", "Shop.Legacy" }, Toggles.Select(t => t.Text));
            Assert.All(Toggles, t => Assert.True(t.Checked));
            // Matches from several assemblies replace the trace name, joined with ", ".
            Assert.Equal("Shop.Billing.Invoice.Total(int), Old.Books.Ledger.Total(int)", Text.Text);
            foreach (var name in new[] { "Shop.Billing.Invoice.Total(int)", "Old.Books.Ledger.Total(int)" })
            {
                Text.Select(Text.Text.IndexOf(name), name.Length);
                var toggle = Toggles.Single(t => t.Text == (name.StartsWith("Shop") ? "Shop.Core" : "Shop.Legacy"));
                // Each decoded name takes the colour of its assembly's toggle.
                Assert.Equal(toggle.ForeColor.ToArgb(), Text.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void TogglesChooseTheAssembliesDecoded()
        {
            Drop(mapFile);
            Text.Text = "a.Total(int)";

            Toggles[0].Checked = false;
            Assert.Equal("Old.Books.Ledger.Total(int)", Text.Text);
            Toggles[1].Checked = false;
            // With every toggle off, the text returns to its undecoded form.
            Assert.Equal("a.Total(int)", Text.Text);
            Toggles[0].Checked = true;
            Assert.Equal("Shop.Billing.Invoice.Total(int)", Text.Text);
            Assert.Equal(2, Toggles.Length);
        }

        [Fact]
        public void SearchMatchesClassPartAndParameterTypesInOrder()
        {
            var project = new XmlReader().FillTree(mapFile);
            Func<string, string[]> decode = text =>
                project.SearchAllMethodsByName(text).Select(m => m.Key.NodeLink.FullName).ToArray();

            // Spaces inside the parentheses are ignored, but types must match in number and order
            // and the class part is required.
            Assert.Equal(new[] { "Shop.Billing.Invoice.Add(string, int)" }, decode("a.Add( string ,int )"));
            Assert.Empty(decode("a.Add(int, string)"));
            Assert.Empty(decode("a.Add(string)"));
            Assert.Empty(decode("x.Add(string, int)"));
            Assert.Empty(decode("Add(string, int)"));
            // A class placed directly in an assembly decodes without a namespace prefix.
            Assert.Equal(new[] { "Startup.Run()" }, decode("b.Run()"));
            Assert.Equal("Shop.Core", project.SearchAllMethodsByName("b.Run()").Single().Key.NodeLink.AssemblyName);
        }

        [Fact]
        public void MapWithoutRootElementIsRefused()
        {
            // Overwrites the shared temp file; Dispose still deletes it.
            File.WriteAllText(mapFile, "<Assembly name='Shop.Core'/>");
            Assert.ThrowsAny<Exception>(() => new XmlReader().FillTree(mapFile));
        }
    }
}
