using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Turns the font templates of the older format (TemplatedFont) into Template&lt;FontOptions&gt;.
    /// </summary>
    public class TemplatesConverter
    {
        /// <summary>
        /// Each font template becomes a Template&lt;FontOptions&gt; with the same id, name, description
        /// and font, so the cells that refer to the template by id find it; the old file is removed.
        /// </summary>
        public void ConvertFonts()
        {
            var directory = Environment.CurrentDirectory + PathsProvider.GetRelativeDir<TemplatedFont>();
            RefactoredObjectConverter.ConvertAll<TemplatedFont>(directory, PathsProvider.GetExtension<TemplatedFont>(), font =>
            {
                var template = new Template<FontOptions>(font.Name, font.FontOptions)
                {
                    Id = font.Id,
                    Description = font.Description,
                    IsBase = font.IsBase
                };
                new SaveLoadObjectProto().SaveObject(Environment.CurrentDirectory + PathsProvider.GetRelativeDir<Template<FontOptions>>() +
                                                     "\\" + template.GetFileName(), template);
            }, true, new SaveLoadObjectProto());
        }
    }
}
