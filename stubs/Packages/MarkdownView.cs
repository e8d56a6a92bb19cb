// Stand-in for the MarkdownView package: parses its Markdown with Markdig (served) and lays it out as styled
// labels, one per block, following the theme's block styles.
using System.Linq;
using Markdig;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Xamarin.Forms;

namespace MarkdownView.Theming
{
    public class MarkdownStyle
    {
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public Color BorderColor { get; set; }
        public float BorderSize { get; set; }
        public string FontFamily { get; set; }
        public string FontFamilyBold { get; set; }
        public string FontFamilyItalic { get; set; }
        public float FontSize { get; set; }
    }

    public class MarkdownTheme
    {
        public Color BackgroundColor { get; set; }
        public float Margin { get; set; } = 10;
        public MarkdownStyle Heading1 { get; } = new MarkdownStyle { FontSize = 26, BorderSize = 1 };
        public MarkdownStyle Heading2 { get; } = new MarkdownStyle { FontSize = 22, BorderSize = 1 };
        public MarkdownStyle Heading3 { get; } = new MarkdownStyle { FontSize = 20 };
        public MarkdownStyle Heading4 { get; } = new MarkdownStyle { FontSize = 18 };
        public MarkdownStyle Heading5 { get; } = new MarkdownStyle { FontSize = 16 };
        public MarkdownStyle Heading6 { get; } = new MarkdownStyle { FontSize = 14 };
        public MarkdownStyle Paragraph { get; } = new MarkdownStyle { FontSize = 12 };
        public MarkdownStyle Quote { get; } = new MarkdownStyle { FontSize = 12, BorderSize = 4 };
        public MarkdownStyle Code { get; } = new MarkdownStyle { FontSize = 12, FontFamily = "monospace" };
        public MarkdownStyle Link { get; } = new MarkdownStyle { FontSize = 12 };
        public MarkdownStyle Separator { get; } = new MarkdownStyle { BorderSize = 2 };
    }

    public class DarkTheme : MarkdownTheme
    {
        public Color TextColor { get; set; } = Color.White;
        public Color TransparentColor { get; set; } = Color.Transparent;

        public DarkTheme()
        {
            BackgroundColor = Color.FromHex("2B303B");
            foreach (var style in new[] { Heading1, Heading2, Heading3, Heading4, Heading5, Heading6, Paragraph, Quote, Code, Link })
                style.ForegroundColor = TextColor;
            Separator.BorderColor = Color.Gray;
        }
    }
}

namespace MarkdownView
{
    using Theming;

    public class MarkdownView : ContentView
    {
        public static readonly BindableProperty MarkdownProperty = BindableProperty.Create(nameof(Markdown), typeof(string), typeof(MarkdownView),
            propertyChanged: (b, o, n) => ((MarkdownView)b).Render());

        public string Markdown
        {
            get => (string)GetValue(MarkdownProperty);
            set => SetValue(MarkdownProperty, value);
        }

        MarkdownTheme _theme = new DarkTheme();

        public MarkdownTheme Theme
        {
            get => _theme;
            set
            {
                _theme = value;
                Render();
            }
        }

        void Render()
        {
            var stack = new StackLayout { Padding = Theme.Margin, BackgroundColor = Theme.BackgroundColor };
            foreach (var block in Markdig.Markdown.Parse(Markdown ?? string.Empty).Descendants<LeafBlock>())
            {
                var style = block switch
                {
                    HeadingBlock heading => new[] { Theme.Heading1, Theme.Heading2, Theme.Heading3, Theme.Heading4, Theme.Heading5, Theme.Heading6 }[heading.Level - 1],
                    ThematicBreakBlock _ => Theme.Separator,
                    CodeBlock _ => Theme.Code,
                    _ when block.Parent is QuoteBlock => Theme.Quote,
                    _ => Theme.Paragraph,
                };
                if (block is ThematicBreakBlock)
                {
                    stack.Children.Add(new BoxView { HeightRequest = style.BorderSize, Color = style.BorderColor });
                    continue;
                }
                var text = new FormattedString();
                var prefix = block.Parent is ListItemBlock item && item.Parent is ListBlock list && item.First() == block
                    ? (list.IsOrdered ? $"{item.Order}. " : "• ") : string.Empty;
                if (prefix.Length > 0) text.Spans.Add(Span(prefix, style, style.FontFamily, style.ForegroundColor));
                if (block.Inline != null)
                    AddInlines(text, block.Inline, style, style.FontFamily, style.ForegroundColor);
                else
                    text.Spans.Add(Span(string.Join("\n", block.Lines.Lines.Take(block.Lines.Count)), style, style.FontFamily, style.ForegroundColor));
                stack.Children.Add(new Label { FormattedText = text, BackgroundColor = style.BackgroundColor });
            }
            Content = stack;
        }

        void AddInlines(FormattedString text, ContainerInline container, MarkdownStyle style, string font, Color color)
        {
            foreach (var inline in container)
                switch (inline)
                {
                    case LiteralInline literal:
                        text.Spans.Add(Span(literal.Content.ToString(), style, font, color));
                        break;
                    case CodeInline code:
                        text.Spans.Add(Span(code.Content, Theme.Code, Theme.Code.FontFamily, Theme.Code.ForegroundColor));
                        break;
                    case LineBreakInline _:
                        text.Spans.Add(Span("\n", style, font, color));
                        break;
                    case EmphasisInline emphasis:
                        // Emphasis here only swaps in the bold or italic font family, and Span
                        // always sets FontAttributes.None, so with those families unset, bold and
                        // italic text looks plain; MarkdownView itself gives such spans bold or
                        // italic attributes.
                        AddInlines(text, emphasis, style, emphasis.DelimiterCount >= 2 ? style.FontFamilyBold : style.FontFamilyItalic, color);
                        break;
                    case LinkInline link:
                        // Links show as styled text with no tap handling, and images, which
                        // Markdig also parses as LinkInline, show only their alt text;
                        // MarkdownView itself opens tapped links and draws images as Image views.
                        AddInlines(text, link, Theme.Link, Theme.Link.FontFamily ?? font, Theme.Link.ForegroundColor);
                        break;
                    case ContainerInline inner:
                        AddInlines(text, inner, style, font, color);
                        break;
                }
        }

        static Span Span(string text, MarkdownStyle style, string font, Color color) =>
            new Span { Text = text, FontFamily = font, FontSize = style.FontSize, ForegroundColor = color, FontAttributes = FontAttributes.None };
    }
}
