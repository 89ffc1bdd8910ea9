/*
 * Builds a printable, bilingual English and Arabic invoice as one self-contained HTML string.
 * GenerateHtml takes an InvoiceList, gets ContractLineReturnService from the running app's service
 * container, and loads the contract's lines. It turns each line into a table row, reads store
 * details and a logo path from Preferences, and formats the totals and the paid status. It then
 * puts everything into a right-to-left page with embedded CSS, including print rules for A4
 * portrait. The class keeps no state between calls, so each call reads preferences, lines and the
 * logo file afresh.
 */
using System.Net;
using System.Text;
using Melvador.Services;
using Melvador.ViewModels;


namespace Melvador.Reports
{

    /// <summary>
    /// Implements IInvoiceReport with no fields or constructor dependencies. Everything the report
    /// needs is looked up inside GenerateHtml on each call, so settings changed in Preferences
    /// between two calls show up in the second report.
    /// </summary>
    public class InvoiceReportService : IInvoiceReport
    {
        /// <summary>
        /// Returns the finished HTML and does not print, save or display it. The only awaited work
        /// is the contract-line lookup; the preference reads and the logo file read run
        /// synchronously on the calling thread. In the large interpolated string returned at the
        /// end, doubled braces emit literal CSS braces, while single braces insert the values
        /// prepared above.
        /// </summary>
        public async Task<string> GenerateHtml(InvoiceList invoicelist)
        {
           // Resolves the service through Application.Current.Handler.MauiContext.Services without
           // any null checks. The method therefore needs a running app whose handler and MAUI
           // context are already set. GetRequiredService throws if ContractLineReturnService is
           // not registered in the container.
           var returnService=Application.Current.Handler.MauiContext.Services.GetRequiredService<ContractLineReturnService>();


            // Each store field falls back to an empty string when its preference key is absent, so
            // the matching meta cell renders blank instead of failing. Encoding stops stored text
            // containing characters such as < or & from being read as markup in the store header
            // row.
            string companyName = WebUtility.HtmlEncode(Preferences.Get("CompanyName", ""));
            string numRegester = WebUtility.HtmlEncode(Preferences.Get("NumRegester", ""));
            string addressStore = WebUtility.HtmlEncode(Preferences.Get("CompanyAddress", ""));
            string phoneStore = WebUtility.HtmlEncode(Preferences.Get("CompanyPhone", ""));

            // Lines are looked up by the invoice's Contract_ID, not by the invoice number. The
            // result may be null, and that case is handled below by producing no rows. Rows appear
            // in the order the service returns them.
            List<ContractLineInvoce>? contractLinesList=await returnService.GetByContractLineInvoceByIdAsync(invoicelist.Contract_ID);

            // Collects every row into one builder so that the whole table body can be inserted
            // into the page template with a single value.
            var sb = new StringBuilder();
            // Row counter shown in the first column. It is incremented before each row is
            // appended, so numbering starts at 1; with three lines the index cells read 1, 2 and
            // 3.
            int idx = 0;
            // A null list and an empty list end the same way: no rows are appended, and the table
            // shows only its header.
            if (contractLinesList != null)
            {
                foreach (var line in contractLinesList)
                {
                    // Incrementing before the append, rather than after it, is what makes the
                    // first visible index 1 instead of 0.
                    idx++;
                    // The equipment name is HTML-encoded, so characters such as < or & in it show
                    // as text instead of becoming page markup.
                    // Numbers use the current culture's default format, unlike the N2 totals
                    // below.
                    sb.Append($@"
                    <tr>
                        <td class='index'>{idx}</td>
                        <td class='desc'><span class='desc-en'>{WebUtility.HtmlEncode(line.EquipmentName)}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.StartDate:yyyy-MM-dd}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.UnitPrice}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.RentedQty}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.Duration}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.PricingUnitText}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.NormalQty}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.DamagedQty}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.LostQty}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.ExtraCharges}</span></td> 
                        <td class='desc'><span class='desc-en'>{line.Total}</span></td> 
                    </tr>");
                }
            }

            // Materialised once and placed inside the tbody of the items table. An empty string
            // here leaves the header row followed by an empty body.
            string itemRows = sb.ToString();

            // N2 gives two decimals with group separators in the current culture; for example,
            // 1234.5 becomes "1,234.50" under an en-US culture. This one string is reused for the
            // lines total, the subtotal and the grand total.
            string linesTotal = invoicelist.TotalLines.ToString("N2") ?? "0.00";
            // Shown twice, once in the financial summary card and once in the totals box, always
            // styled in the paid colour.
            string paid = invoicelist.TotalPaid.ToString("N2") ?? "0.00";
            // Formatted straight from TotalDue, so an overpayment appears as a negative amount; a
            // TotalDue of -20 renders as "-20.00" together with the paid status.
            string balance = invoicelist.TotalDue.ToString("N2") ?? "0.00";
            // Zero or any negative due counts as settled. A TotalDue of 0 gives true, while 0.01
            // gives false and yields the unpaid badge. This single flag drives the badge, the
            // balance colour in the summary card and the extra class on the balance row.
            bool cleared = invoicelist.TotalDue <= 0;
            // The value must match the .badge.paid and .badge.unpaid selectors in the embedded
            // CSS, which set the green or red outline and text colour.
            string statusClass = cleared ? "paid" : "unpaid";
            // English half of the status badge; the Arabic text on the next line is placed after
            // it, separated by a middle dot.
            string statusLabel = cleared ? "PAID" : "Not fully paid";
            string statusAr = cleared ? "مدفوعة" : "غير مدفوعة بالكامل";

            // Subtotal and grand total are both the lines total, and tax is the fixed text "0.00".
            // The totals box therefore shows the same figure on its subtotal and grand-total rows,
            // with no tax calculation anywhere in this method.
            string subtotal = linesTotal;
            string tax = "0.00";
            string grandTotal = linesTotal;

            // A missing key yields null. File.Exists returns false for null, so an unset logo
            // skips the file read without throwing.
            string logoPath = Preferences.Get("CompanyLogoPath", null);
            // Staying empty is the signal the template checks to show the text placeholder in
            // place of an img element.
            string base64Image = string.Empty;

            // File.Exists also returns false for a directory, an invalid path or a file the app
            // cannot access, and each of these leads to the placeholder logo.
            if (System.IO.File.Exists(logoPath))
            {
                // The whole image is loaded into memory. An I/O error raised here, for example if
                // the file is removed or locked after the existence check, is not caught and
                // propagates out of GenerateHtml.
                byte[] imageBytes = System.IO.File.ReadAllBytes(logoPath);
                // Embedding the image as Base64 keeps the HTML self-contained, with no separate
                // file to resolve when it is rendered or printed. The text is about four thirds of
                // the file size, so a 30 KB logo adds roughly 40 KB to the returned string.
                base64Image = Convert.ToBase64String(imageBytes);
            }

            // نحدد مصدر الصورة (Base64 من ملف الشعار أو فارغ)
            string logoSrc = !string.IsNullOrEmpty(base64Image)
                ? $"data:image/png;base64,{base64Image}"
                : string.Empty;

            // We construct the final HTML string
               return $@"
<!DOCTYPE html>
<html lang='ar' dir='rtl'>
<head>
  <meta charset='utf-8'/>
  <meta name='viewport' content='width=device-width, initial-scale=1'/>
  <link href='https://fonts.googleapis.com/css2?family=IBM+Plex+Sans+Arabic:wght@300;400;500;600;700&family=IBM+Plex+Mono:wght@400;600&display=swap' rel='stylesheet'/>
  <style>
    *, *::before, *::after {{ box-sizing: border-box; margin: 0; padding: 0; }}

    :root {{
      --ink:        #0d0d0d;
      --ink-muted:  #5a5a5a;
      --ink-light:  #999;
      --surface:    #ffffff;
      --bg:         #f2f2f0;
      --border:     #d8d8d4;
      --border-dark:#0d0d0d;
      --paid-fg:    #1a6b3a;
      --due-fg:     #c0392b;
      --radius:     8px;
      --font:       'IBM Plex Sans Arabic', sans-serif;
      --mono:       'IBM Plex Mono', monospace;
    }}



    body {{
      font-family: var(--font);
      background: var(--bg);
      color: var(--ink);
      font-size: 13px;
      line-height: 1.6;
      -webkit-print-color-adjust: exact;
      print-color-adjust: exact;
    }}

    .sheet {{
      max-width: 860px;
      margin: 28px auto;
      background: var(--surface);
      border: 1.5px solid var(--border-dark);
      border-radius: 14px;
      overflow: hidden;
      box-shadow: 0 4px 24px rgba(0,0,0,.07);
    }}

    /* ══ HEADER — white, border bottom only ══ */
    .header-band {{
      background: #fff;
      padding: 26px 32px 22px;
      display: flex;
      justify-content: space-between;
      align-items: flex-start;
      gap: 24px;
      border-bottom: 2px solid var(--border-dark);
    }}

    .logo-box img {{
      height: 52px;
      width: auto;
      object-fit: contain;
    }}
    .logo-placeholder {{
      height: 52px;
      display: flex;
      align-items: center;
      gap: 10px;
    }}
    .logo-placeholder .dot {{
      width: 38px; height: 38px;
      border-radius: 50%;
      border: 2px solid var(--ink);
      display: flex; align-items: center; justify-content: center;
      font-size: 17px; font-weight: 700; color: var(--ink);
    }}
    .logo-placeholder .brand {{
      color: var(--ink);
      font-size: 20px;
      font-weight: 700;
      letter-spacing: .04em;
    }}

    .header-title-block {{ text-align: left; direction: ltr; }}
    .header-title-block .doc-label {{
      font-size: 10px; font-weight: 600;
      letter-spacing: .18em; color: var(--ink-light);
      text-transform: uppercase; margin-bottom: 4px;
    }}
    .header-title-block .doc-title-en {{
      font-size: 30px; font-weight: 700;
      color: var(--ink); letter-spacing: -.01em; line-height: 1;
    }}
    .header-title-block .doc-title-ar {{
      font-size: 15px; font-weight: 400;
      color: var(--ink-muted); margin-top: 3px; direction: rtl;
    }}

    /* ══ Badge — outline only, no fill ══ */
    .badge {{
      display: inline-flex; align-items: center; gap: 6px;
      padding: 5px 14px; border-radius: 999px;
      font-size: 11px; font-weight: 700; letter-spacing: .06em;
      background: #fff; border: 1.5px solid transparent;
    }}
    .badge.paid   {{ color: var(--paid-fg); border-color: var(--paid-fg); }}
    .badge.unpaid {{ color: var(--due-fg);  border-color: var(--due-fg); }}
    .badge::before {{
      content: ''; width: 7px; height: 7px;
      border-radius: 50%; background: currentColor; flex-shrink: 0;
    }}

    /* ══ Meta row ══ */
    .meta-row {{
      background: #fff; border-bottom: 1px solid var(--border);
      padding: 14px 32px; display: flex; gap: 0; direction: ltr;
    }}
    .meta-item {{
      flex: 1; padding: 0 20px 0 0;
      border-right: 1px solid var(--border);
    }}
    .meta-item:last-child {{ border-right: none; padding-right: 0; padding-left: 20px; }}
    .meta-label {{
      font-size: 10px; font-weight: 600;
      letter-spacing: .10em; text-transform: uppercase;
      color: var(--ink-light); margin-bottom: 2px;
    }}
    .meta-value {{
      font-family: var(--mono); font-size: 13px;
      font-weight: 600; color: var(--ink);
    }}

    /* ══ Body ══ */
    .body {{ padding: 26px 32px; }}

    .info-grid {{
      display: grid; grid-template-columns: 1fr 1fr;
      gap: 14px; margin-bottom: 26px;
    }}
    .info-card {{
      background: #fff; border: 1px solid var(--border);
      border-radius: var(--radius); padding: 14px 16px;
    }}
    .info-card-header {{
      display: flex; justify-content: space-between; align-items: center;
      margin-bottom: 10px; padding-bottom: 8px;
      border-bottom: 1px solid var(--border);
    }}
    .info-card-header .title-en {{
      font-size: 10px; font-weight: 700;
      letter-spacing: .12em; text-transform: uppercase; color: var(--ink-light);
    }}
    .info-card-header .title-ar {{ font-size: 11px; font-weight: 600; color: var(--ink-muted); }}
    .info-row {{
      display: flex; justify-content: space-between;
      align-items: baseline; padding: 3px 0; font-size: 12.5px;
    }}
    .info-row .lbl  {{ color: var(--ink-muted); }}
    .info-row .val  {{ font-weight: 600; font-family: var(--mono); color: var(--ink); }}
    .info-row .val-text {{ font-weight: 600; }}

    .section-label {{
      display: flex; align-items: center; gap: 10px; margin-bottom: 10px;
    }}
    .section-label .en {{
      font-size: 10px; font-weight: 700;
      letter-spacing: .14em; text-transform: uppercase; color: var(--ink-light);
    }}
    .section-label .ar {{ font-size: 12px; font-weight: 600; color: var(--ink-muted); }}
    .section-label::after {{
      content: ''; flex: 1; height: 1px; background: var(--border);
    }}

    /* ══ TABLE ══ */
    table.items {{
      width: 100%; border-collapse: collapse;
      font-size: 11.5px; margin-bottom: 20px;
    }}
    table.items thead th {{
      padding: 10px 8px; font-weight: 700; font-size: 10.5px;
      letter-spacing: .03em; color: var(--ink); background: #fff;
      border-top: 2px solid var(--border-dark);
      border-bottom: 2px solid var(--border-dark);
      white-space: nowrap;
    }}
    table.items thead th .th-ar {{
      display: block; font-weight: 400; font-size: 10px;
      color: var(--ink-light); margin-top: 1px;
    }}
    table.items thead th:first-child {{ text-align: center; }}
    table.items tbody tr {{ border-bottom: 1px solid var(--border); }}
    table.items tbody tr:last-child {{ border-bottom: 2px solid var(--border-dark); }}
    table.items td {{
      padding: 9px 8px; vertical-align: middle; background: #fff;
    }}
    table.items td.index {{
      text-align: center; color: var(--ink-light);
      font-family: var(--mono); font-size: 11px; width: 32px;
    }}
    table.items td.desc .desc-en {{ font-weight: 500; color: var(--ink); }}
    table.items td.num {{
      text-align: left; direction: ltr;
      font-family: var(--mono); font-weight: 500;
    }}
    table.items td.total-cell {{ font-weight: 700; }}

    /* ══ Totals — white, double border for grand total ══ */
    .totals-wrap {{
      display: flex; justify-content: flex-end;
      margin-top: 4px; margin-bottom: 26px;
    }}
    .totals-box {{
      width: 300px; background: #fff;
      border: 1px solid var(--border); border-radius: var(--radius); overflow: hidden;
    }}
    .totals-row {{
      display: flex; justify-content: space-between; align-items: center;
      padding: 9px 16px; border-bottom: 1px solid var(--border);
      direction: ltr; background: #fff;
    }}
    .totals-row:last-child {{ border-bottom: none; }}
    .totals-row .t-lbl .en {{ font-size: 11px; font-weight: 600; color: var(--ink-muted); }}
    .totals-row .t-lbl .ar {{ font-size: 10px; color: var(--ink-light); direction: rtl; display: block; }}
    .totals-row .t-val {{
      font-family: var(--mono); font-size: 13px;
      font-weight: 600; color: var(--ink);
    }}
    .totals-row.grand {{
      background: #fff;
      border-top: 2px solid var(--border-dark);
      border-bottom: 2px solid var(--border-dark);
    }}
    .totals-row.grand .t-lbl .en {{ font-size: 12px; font-weight: 700; color: var(--ink); }}
    .totals-row.grand .t-val {{ font-size: 15px; font-weight: 700; color: var(--ink); }}
    .totals-row.balance .t-val       {{ color: var(--due-fg); }}
    .totals-row.balance.clear .t-val {{ color: var(--paid-fg); }}

    /* ══ Footer ══ */
    .footer {{
      background: #fff; border-top: 1px solid var(--border);
      padding: 16px 32px; display: flex;
      justify-content: space-between; align-items: center; gap: 12px;
    }}
    .footer .note     {{ font-size: 11.5px; color: var(--ink-muted); }}
    .footer .note .ar {{ font-size: 11px; color: var(--ink-light); }}
    .footer .brand-tag {{
      font-size: 11px; font-weight: 700;
      letter-spacing: .1em; color: var(--ink-light); text-transform: uppercase;
    }}

    /* ══ Print ══ */
    @media print {{
      body {{ background: #fff; margin: 0; }}
      .sheet {{
        margin: 0; border: none; border-radius: 0;
        box-shadow: none; max-width: 100%;
      }}
      @page {{ size: A4 portrait; margin: 0cm; }}
      table.items {{ page-break-inside: avoid; }}
    }}

 

  </style>
</head>

<body>
  <div class='sheet'>

    <!-- HEADER -->
    <div class='header-band'>
      <div class='logo-box'>
        {(string.IsNullOrEmpty(logoSrc)
            ? $@"<div class='logo-placeholder'>
                  <div class='dot'>E</div>
                  <div class='brand'>MELVADOR</div>
               </div>"
            : $"<img src='{logoSrc}' alt='Company Logo'/>")}
      </div>
      <div style='display:flex; flex-direction:column; align-items:flex-end; gap:10px; direction:ltr;'>
        <div class='header-title-block'>          
          <div class='doc-title-en'>INVOICE / فاتورة</div>          
        </div>
        <span class='badge {statusClass}'>{statusLabel} &nbsp;·&nbsp; {statusAr}</span>
      </div>
    </div>
    <!-- META ROW -->
    <div class='meta-row'>

       <!-- معلومات المحل -->
          <div class='meta-item'>
            <div class='meta-label'>Store Name · اسم المحل</div>
            <div class='meta-value'>{companyName}</div>
          </div>
          <div class='meta-item'>
            <div class='meta-label'>Registration No · رقم التسجيل</div>
            <div class='meta-value'>{numRegester}</div>
          </div>
          <div class='meta-item'>
            <div class='meta-label'>Address · العنوان</div>
            <div class='meta-value'>{addressStore}</div>
          </div>
          <div class='meta-item'>
            <div class='meta-label'>Phone · الهاتف</div>
            <div class='meta-value'>{phoneStore}</div>
          </div>
   </div>
    <!-- META ROW -->
    <div class='meta-row'>

      <div class='meta-item'>
        <div class='meta-label'>Invoice No · رقم الفاتورة</div>
        <div class='meta-value'>{WebUtility.HtmlEncode(invoicelist.InvoiceNo)}</div>
      </div>
      <div class='meta-item'>
        <div class='meta-label'>Contract No · رقم العقد</div>
        <div class='meta-value'>{WebUtility.HtmlEncode(invoicelist.ContractNo)}</div>
      </div>
      <div class='meta-item'>
        <div class='meta-label'>Date · التاريخ</div>
        <div class='meta-value'>{invoicelist.CreatedAt:yyyy-MM-dd}</div>
      </div>
      <div class='meta-item'>
        <div class='meta-label'>Client · العميل</div>
        <div class='meta-value' style='font-family:var(--font); font-size:13px;'>{WebUtility.HtmlEncode(invoicelist.FullName)}</div>
      </div>

    </div>

    <!-- BODY -->
    <div class='body'>

      <div class='info-grid'>
        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Transaction Info</span>
            <span class='title-ar'>معلومات المعاملة</span>
          </div>
     
          <div class='info-row'>
           <span class='lbl'> 
                <span>Notes</span> 
                 </br>
                 <span>ملاحظات</span>
            </span>             
            <span class='val-text'>{WebUtility.HtmlEncode(invoicelist.Notes)}</span>
          </div>
        </div>

        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Financial Summary</span>
            <span class='title-ar'>الملخص المالي</span>
          </div>
          <div class='info-row'>
            <span class='lbl'> 
                <span> Lines Total</span> 
                 </br>
                 <span>إجمالي البنود</span>
            </span>                     
            <span class='val'>{linesTotal}</span>
          </div>
          <div class='info-row'>
            <span class='lbl'> 
                <span>Total Paid</span> 
                 </br>
                 <span>المدفوع</span>
            </span>              
            <span class='val' style='color:var(--paid-fg)'>{paid}</span>
          </div>
          <div class='info-row'>
           <span class='lbl'> 
                <span>Balance Due</span> 
                 </br>
                 <span>المتبقي</span>
            </span>             
            <span class='val' style='color:{(cleared ? "var(--paid-fg)" : "var(--due-fg)")}'>{balance}</span>
          </div>
        </div>
      </div>

      <div class='section-label'>
        <span class='en'>Items &amp; Services</span>
        <span class='ar'>البنود والخدمات</span>
      </div>

      <table class='items'>
        <thead>
          <tr>
            <th>#</th>
            <th style='text-align:right;'>Description <span class='th-ar'>الوصف</span></th> 
            <th style='text-align:right;'>Start Date <span class='th-ar'>تاريخ البداية</span></th>
            <th style='text-align:right;'>Unit Price <span class='th-ar'>سعر الوحدة</span></th>
            <th style='text-align:right;'>Quantity <span class='th-ar'>الكمية</span></th>
            <th style='text-align:right;'>Duration <span class='th-ar'>المدة</span></th>
            <th style='text-align:right;'>Unit <span class='th-ar'>الوحدة</span></th>
            <th style='text-align:right;'>Normal <span class='th-ar'>كمية مرتجعة</span></th>
            <th style='text-align:right;'>Damaged <span class='th-ar'>كمية تالفة</span></th>
            <th style='text-align:right;'>Lost <span class='th-ar'>كمية ضائعة</span></th>
            <th style='text-align:right;'>Extra <span class='th-ar'>مبلغ التعويض</span></th>
            <th style='text-align:right;'>Total <span class='th-ar'>الإجمالي</span></th>
          </tr>
        </thead>
        <tbody>
          {itemRows}
        </tbody>
      </table>

      <div class='totals-wrap'>
        <div class='totals-box'>
          <div class='totals-row'>
            <div class='t-lbl'><span class='en'>Subtotal</span><span class='ar'>المجموع الفرعي</span></div>
            <div class='t-val'>{subtotal}</div>
          </div>
          <div class='totals-row'>
            <div class='t-lbl'><span class='en'>Tax (VAT)</span><span class='ar'>الضريبة</span></div>
            <div class='t-val'>{tax}</div>
          </div>
          <div class='totals-row grand'>
            <div class='t-lbl'><span class='en'>Grand Total</span><span class='ar'>الإجمالي الكلي</span></div>
            <div class='t-val'>{grandTotal}</div>
          </div>
          <div class='totals-row'>
            <div class='t-lbl'><span class='en'>Total Paid</span><span class='ar'>المبلغ المدفوع</span></div>
            <div class='t-val' style='color:var(--paid-fg)'>{paid}</div>
          </div>
          <div class='totals-row balance {(cleared ? "clear" : "")}'>
            <div class='t-lbl'><span class='en'>Balance Due</span><span class='ar'>المبلغ المتبقي</span></div>
            <div class='t-val'>{balance}</div>
          </div>
        </div>
      </div>

    </div>

    <!-- FOOTER -->
    <div class='footer'>
      <div class='note'>
        <div>Thank you for your trust — شكراً لثقتكم بنا</div>        
      </div>      
    </div>

  </div>
</body>
</html>";
        }
    }
}
