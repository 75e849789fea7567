/*
 * Code-behind for the document thumbnail view; it only loads its markup.
 */
using Avalonia.Controls;

namespace ZendaRex.Desktop.Features.Documents;

public partial class DocumentThumbnailView : UserControl
{
    public DocumentThumbnailView()
    {
        InitializeComponent();
    }
}
