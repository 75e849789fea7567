/*
 * A help window whose text comes from pairs of English and Turkish strings passed to AppText.Get,
 * which decides which one to show. The constructor loads the markup and then fills the window
 * title and each named text block in one pass. The window has no state of its own, and the close
 * handler just dismisses it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using ZendaRex.Desktop.Localization;

namespace ZendaRex.Desktop.Views;

public partial class HelpWindow : Window
{
    public HelpWindow()
    {
        // The named controls such as TitleText are only available after the markup is loaded, so
        // this call must come before ApplyLanguage, or the text assignments would hit controls
        // that do not exist yet.
        InitializeComponent(true);
        // The language is applied once, while the window is being built, so its text reflects
        // whatever AppText selects at that moment.
        ApplyLanguage();
    }

    /// <summary>
    /// The sender and event arguments are ignored, so any click routed to this handler closes the
    /// window the same way.
    /// </summary>
    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Each assignment passes the English text first and the Turkish text second. Adding a section
    /// means adding a matching named control in the markup and one more pair here.
    /// </summary>
    private void ApplyLanguage()
    {
        // This sets the window caption, while every other line targets a text block named in the
        // markup.
        Title = AppText.Get("ZendaRex Desktop Help", "ZendaRex Desktop Yardım");
        TitleText.Text = AppText.Get("How to use ZendaRex Desktop", "ZendaRex Desktop nasıl kullanılır");
        SubtitleText.Text = AppText.Get("Local PDF assembly workflow", "Yerel PDF düzenleme iş akışı");
        BasicsTitleText.Text = AppText.Get("Open documents", "Belgeleri açma");
        BasicsBodyText.Text = AppText.Get("Use Open to load PDF, JPG, JPEG or PNG files. You can also drag supported files onto the Documents list. Original files remain unchanged; ZendaRex creates a new output PDF when you save.", "PDF, JPG, JPEG veya PNG dosyalarını yüklemek için Aç düğmesini kullanın. Desteklenen dosyaları Belgeler listesine de sürükleyebilirsiniz. Orijinal dosyalar değişmez; ZendaRex kaydederken yeni bir çıktı PDF'i oluşturur.");
        SelectionTitleText.Text = AppText.Get("Select source pages", "Kaynak sayfaları seçme");
        SelectionBodyText.Text = AppText.Get("Click a page to preview it. Use Ctrl-click to select individual pages and Shift-click to select a continuous range. The Up and Down arrow keys move through the active source page list.", "Önizlemek için bir sayfaya tıklayın. Tek tek sayfa seçmek için Ctrl-tık, aralıktaki tüm sayfaları seçmek için Shift-tık kullanın. Yukarı ve Aşağı ok tuşları aktif kaynak sayfa listesinde gezinir.");
        OutputTitleText.Text = AppText.Get("Build the output strip", "Çıktı şeridini oluşturma");
        OutputBodyText.Text = AppText.Get("Double-click selected source pages to add them to the output strip, or drag the selection to the strip on the right. Drag pages inside the output strip to reorder them. Double-click an output page to remove it.", "Seçili kaynak sayfaları çıktı şeridine eklemek için çift tıklayın veya seçimi sağdaki şeride sürükleyin. Çıktı şeridindeki sayfaları yeniden sıralamak için sürükleyin. Bir çıktı sayfasını kaldırmak için çift tıklayın.");
        PreviewTitleText.Text = AppText.Get("Preview, zoom and orientation", "Önizleme, yakınlaştırma ve yön");
        PreviewBodyText.Text = AppText.Get("The center preview shows the selected source or output page. Use zoom in, zoom out and fit to inspect the page. Rotate changes the page content. Target frame controls whether the output page is portrait, landscape or keeps the source orientation.", "Ortadaki önizleme seçili kaynak veya çıktı sayfasını gösterir. Sayfayı incelemek için yakınlaştır, uzaklaştır ve sığdır komutlarını kullanın. Döndür komutu sayfa içeriğini çevirir. Hedef çerçeve çıktının dikey, yatay veya kaynak yönünü koruyan sayfa olarak oluşturulmasını belirler.");
        ExportTitleText.Text = AppText.Get("Save the result", "Sonucu kaydetme");
        // This paragraph only describes the quality options and the disabled Save As state. It
        // does not enforce either one.
        ExportBodyText.Text = AppText.Get("Use Save As to write the output strip to a new PDF file. Choose Original, Balanced or Small quality before saving. Balanced and Small quality options optimize both image files and existing PDF pages to significantly reduce file size. Original quality preserves PDF contents intact. If the output strip is empty, Save As is disabled.", "Çıktı şeridini yeni bir PDF dosyasına yazmak için Farklı Kaydet'i kullanın. Kaydetmeden önce Orijinal, Dengeli veya Küçük kaliteyi seçin. Dengeli ve Küçük kalite seçenekleri, dosya boyutunu küçültmek için hem görsel dosyalarını hem de mevcut PDF sayfalarını optimize edip sıkıştırır. Orijinal kalite ise PDF içeriğini olduğu gibi korur. Çıktı şeridi boşsa Farklı Kaydet pasiftir.");
        PrivacyText.Text = AppText.Get("All processing is local on this computer by default.", "Tüm işlemler varsayılan olarak bu bilgisayarda yerel yapılır.");
        CloseText.Text = AppText.Get("Close", "Kapat");
    }
}
