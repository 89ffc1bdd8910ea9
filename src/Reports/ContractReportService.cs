/*
 * Builds a standalone, right-to-left, bilingual HTML contract document for one contract, ready for
 * display or printing. GenerateHtml first loads the contract's lines through ContractLineService
 * and reads the company details and logo path from app preferences. It then renders one table row
 * per line and reads the grand total from the contract itself. Finally it interpolates everything
 * into a single HTML template with embedded CSS. The only state it uses is the MAUI service
 * provider and the Preferences store, so it must run after the application and its handler exist.
 */
using System.Net;
using System.Text;
using Melvador.Models;
using Melvador.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Melvador.Reports
{
    /// <summary>
    /// Stateless implementation of IContractReport; each call fetches everything it needs afresh,
    /// so one instance can be reused for any number of contracts.
    /// </summary>
    public class ContractReportService:IContractReport
    { 
        /// <summary>
        /// Returns the complete HTML page as a string and does not write it anywhere. Its input
        /// values pass through in three ways: text fields are HTML-encoded before insertion,
        /// numbers are formatted with N2, and dates are formatted as yyyy-MM-dd.
        /// </summary>
        public async Task<string>GenerateHtml(ContractList contract)
        {
            // Resolves the service from the running MAUI app's container instead of receiving it
            // through a constructor. GetRequiredService throws if ContractLineService is not
            // registered, and a null Application.Current or Handler fails here before any HTML is
            // built.
            var contractLines = await Application.Current.Handler.MauiContext.Services.GetRequiredService<ContractLineService>().GetByContractIdAsync(contract.ID);            
            // Each company setting falls back to an empty string when it was never saved, so its
            // cell renders blank rather than failing. HtmlEncode keeps characters such as < or &
            // in a stored name from being read as markup in the page.
            var CompanyName = WebUtility.HtmlEncode(Preferences.Get("CompanyName", ""));
            // The registration number is read under the key NumRegester exactly as spelled, so it
            // must match the key used wherever the setting is saved.
            var NumRegester = WebUtility.HtmlEncode(Preferences.Get("NumRegester", ""));
            // The address preference is encoded the same way and shown only in the store info
            // card.
            var CompAddress = WebUtility.HtmlEncode(Preferences.Get("CompanyAddress", ""));
            // The phone preference is encoded the same way; all four company values are read on
            // every call, so edited settings appear in the next report.
            var CompPhone = WebUtility.HtmlEncode(Preferences.Get("CompanyPhone", ""));

            // All rows are appended into a single builder and inserted into the template's tbody
            // in one piece afterwards.
            var rows = new StringBuilder();
            // The row counter starts at zero and is incremented before use, so the first row shows
            // 1 in the # column.
            int index = 0;
            // A null result from the line service is treated like an empty list: the table keeps
            // its header but has no rows.
            if (contractLines != null)
            {
                // Rows appear in the order the service returns them; no sorting happens here.
                foreach (var s in contractLines)
                {
                    // The counter increments before the row is appended, keeping the # column
                    // one-based and gapless, for example 1, 2, 3 for three lines.
                    index++;
                    // Each row's total cell is computed locally as UnitPrice × Quantity ×
                    // Duration. For example, 12.50 × 3 × 4 gives 150 and is shown as 150.00. N2
                    // uses the current culture's separators. Only EquipmentName and Status are
                    // encoded here; the other cells are formatted values.
                    rows.Append($@"
                    <tr>
                      <td class='index'>{index}</td>
                      <td class='desc'><span class='desc-en'>{WebUtility.HtmlEncode(s.EquipmentName)}</span></td>
                      <td class='num'>{WebUtility.HtmlEncode(s.Status)}</td>         
                      <td class='num' style='white-space: nowrap;'>{s.StartDate:yyyy-MM-dd}</td>
                      <td class='num' style='white-space: nowrap;'>{s.ExpectedReturnDate:yyyy-MM-dd}</td>
                      <td class='num'>{s.Quantity}</td>
                      <td class='num'>{s.PricingUnitText}</td>
                      <td class='num'>{s.Duration}</td> 
                      <td class='num'>{s.UnitPrice:N2}</td>
                      <td class='num total-cell'>{(s.UnitPrice * s.Quantity * s.Duration):N2}</td>
                    </tr>");
                }
            }
            // The finished rows become one string, which is empty when there are no lines.
            var itemsHtml = rows.ToString();
            // The grand total comes from contract.TotalAmount, not from summing the row totals
            // above. It appears twice in the page, in the financial summary card and in the grand
            // total box.
            var grandTotalStr = contract.TotalAmount.ToString("N2");

            // Load logo and convert to Base64
            var logoPath = Preferences.Get("CompanyLogoPath", null);
            // An empty string here means no logo is available, and the header then falls back to
            // the text placeholder.
            string base64Logo = string.Empty;
            // File.Exists returns false for a null or missing path, so a logo preference that was
            // never set skips loading without an exception.
            if (System.IO.File.Exists(logoPath))
            {
                // The whole file is read into memory synchronously, even though the method is
                // async.
                var bytes = System.IO.File.ReadAllBytes(logoPath);
                // Base64-encoding the bytes lets the image travel inside the HTML itself. The page
                // therefore needs no file access to show the logo when it is rendered or printed.
                base64Logo = Convert.ToBase64String(bytes);
            }
            // The data URI is declared as image/png whatever the file's actual contents. An empty
            // base64 string yields an empty source, which selects the placeholder branch in the
            // header.
            var logoSrc = !string.IsNullOrEmpty(base64Logo) ? $"data:image/png;base64,{base64Logo}" : string.Empty;

            // Single verbatim interpolated template. Literal CSS braces are doubled ({{ }}) so the
            // compiler does not read them as interpolation holes; a single brace there would break
            // compilation. The page is marked lang ar and dir rtl, while number cells, the meta
            // row and the total box force ltr so figures read left to right. The print media rules
            // drop the shadow and border and set an A4 portrait page with zero margin.
            // print-color-adjust keeps colours when printing. Fonts load from Google Fonts, so
            // rendering without network access falls back to the generic sans-serif and monospace
            // families.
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
      max-width: 1050px;
      margin: 28px auto;
      background: var(--surface);
      border: 1.5px solid var(--border-dark);
      border-radius: 14px;
      overflow: hidden;
      box-shadow: 0 4px 24px rgba(0,0,0,.07);
    }}

    /* ══ HEADER ══ */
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
      height: 52px; width: auto; object-fit: contain;
    }}
    .logo-placeholder {{
      height: 52px; display: flex; align-items: center; gap: 10px;
    }}
    .logo-placeholder .dot {{
      width: 38px; height: 38px; border-radius: 50%;
      border: 2px solid var(--ink);
      display: flex; align-items: center; justify-content: center;
      font-size: 17px; font-weight: 700; color: var(--ink);
    }}
    .logo-placeholder .brand {{
      color: var(--ink); font-size: 20px;
      font-weight: 700; letter-spacing: .04em;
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

    /* ══ Meta row ══ */
    .meta-row {{
      background: #fff;
      border-bottom: 1px solid var(--border);
      padding: 14px 32px;
      display: flex;
      gap: 0;
      direction: ltr;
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

    /* ── Info cards ── */
    .info-grid {{
      display: grid;    grid-template-columns: 1fr 1fr 1fr; 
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
    .info-card-header .title-ar {{
      font-size: 11px; font-weight: 600; color: var(--ink-muted);
    }}
    .info-row {{
      display: flex; justify-content: space-between;
      align-items: baseline; padding: 3px 0; font-size: 12.5px;
    }}
    .info-row .lbl  {{ color: var(--ink-muted); }}
    .info-row .val  {{ font-weight: 600; font-family: var(--mono); color: var(--ink); }}
    .info-row .val-text {{ font-weight: 600; font-family: var(--font); }}

    /* ── Section label ── */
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
      text-align: center; direction: ltr;
      font-family: var(--mono); font-weight: 500;
    }}
    table.items td.total-cell {{ font-weight: 700; }}

    /* ── Grand total row ── */
    .grand-total-row {{
      display: flex; justify-content: flex-end;
      margin-bottom: 26px;
    }}
    .grand-total-box {{
      display: flex; align-items: center; gap: 32px;
      border: 1px solid var(--border); border-radius: var(--radius);
      padding: 12px 20px; background: #fff; direction: ltr;
    }}
    .grand-total-box .gt-lbl .en {{
      font-size: 11px; font-weight: 700;
      letter-spacing: .06em; text-transform: uppercase; color: var(--ink-muted);
    }}
    .grand-total-box .gt-lbl .ar {{
      font-size: 10px; color: var(--ink-light); direction: rtl; display: block;
    }}
    .grand-total-box .gt-val {{
      font-family: var(--mono); font-size: 18px;
      font-weight: 700; color: var(--ink);
      border-top: 2px solid var(--border-dark);
      padding-top: 4px;
    }}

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
        {(string.IsNullOrEmpty(logoSrc) ? 
               @$"<div class='logo-placeholder'>
                  <div class='dot'>E</div>
                  <div class='brand'>MELVADOR</div>
               </div>" 
               : $@"<img src='{logoSrc}' alt='Company Logo'/>")}
      </div>
      <div style='display:flex; flex-direction:column; align-items:flex-end; gap:10px; direction:ltr;'>
        <div class='header-title-block'>          
          <div class='doc-title-en'>CONTRACT / عقد</div>          
        </div>
      </div>
    </div>

  

    <!-- BODY -->
    <div class='body'>

      <div class='info-grid'>

            <div class='info-card'>
              <div class='info-card-header'>
                <span class='title-en'>Store Info</span>
                <span class='title-ar'>معلومات المحل</span>
              </div>
              <div class='info-row'>
                <div class='gt-lbl'>
                  <span>Store Name</span><br/>
                  <span>اسم المحل</span>
                </div>
                <span class='val-text'>{CompanyName}</span>
              </div>
              <div class='info-row'>
                <div class='gt-lbl'>
                  <span>Registration No</span><br/>
                  <span>رقم التسجيل</span>
                </div>
                <span class='val-text'>{NumRegester}</span>
              </div>
              <div class='info-row'>
                <div class='gt-lbl'>
                  <span>Address</span><br/>
                  <span>العنوان</span>
                </div>
                <span class='val-text'>{CompAddress}</span>
              </div>
              <div class='info-row'>
                <div class='gt-lbl'>
                  <span>Phone</span><br/>
                  <span>الهاتف</span>
                </div>
                <span class='val-text'>{CompPhone}</span>
              </div>
            </div>

        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Contract Info</span>
            <span class='title-ar'>معلومات العقد</span>
          </div>
          <div class='info-row'>
            <span class='lbl'>
               <div class='gt-lbl'>  
                <span>Contract No</span> 
                </br>
                <span>رقم العقد</span> 
               </div>
            <span class='val'>{WebUtility.HtmlEncode(contract.ContractNo)}</span>
          </div>
              <div class='info-row'>
              <div class='gt-lbl'>   
                <span>Client</span> 
                </br>
                <span>العميل</span>   
              </div>
            <span class='val-text'>{WebUtility.HtmlEncode(contract.FullName)}</span>
          </div>
          <div class='info-row'>
             <div class='gt-lbl'>    
                <span>Date</span> 
                </br>
                <span>التاريخ</span>     
             </div>
            <span class='val'>{contract.CreatedAt:yyyy-MM-dd}</span>
          </div>
        </div>

        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Financial Summary</span>
            <span class='title-ar'>الملخص المالي</span>
          </div>
          <div class='info-row'>
             <div class='gt-lbl'> 
                <span>Total Amount</span> 
                </br>
                <span>إجمالي المبلغ</span>     
              </div>          
            <span class='val'>{grandTotalStr}</span>
          </div>
            <div class='info-row'>                
             <div class='gt-lbl'> 
                <span>Notes</span> 
                </br>
                <span>ملاحظات</span>   
            </div>
            <span class='val-text'>{WebUtility.HtmlEncode(contract.Notes)}</span>
          </div>
        </div>




      </div>


      <div class='section-label'>
        <span class='en'>Contract Lines &amp; Equipment</span>
        <span class='ar'>بنود العقد والمعدات</span>
      </div>

      <table class='items'>
        <thead>
          <tr>
            <th>#</th>
            <th style='text-align:right;'>Description <span class='th-ar'>الوصف</span></th>
            <th class='num' style='text-align:right;'>Status <span class='th-ar'>الحالة</span></th>
            <th class='num' style='text-align:right;'>Start Date <span class='th-ar'>تاريخ البداية</span></th>
            <th class='num' style='text-align:right;'>Return Date <span class='th-ar'>تاريخ الإرجاع</span></th>
            <th class='num' style='text-align:right;'>Qty <span class='th-ar'>الكمية</span></th>
            <th class='num' style='text-align:right;'>Pricing Unit <span class='th-ar'>وحدة التسعير</span></th>
            <th class='num' style='text-align:right;'>Duration <span class='th-ar'>المدة</span></th>
            <th class='num' style='text-align:right;'>Unit Price <span class='th-ar'>سعر الوحدة</span></th>
            <th class='num' style='text-align:right;'>Total <span class='th-ar'>الإجمالي</span></th>
          </tr>
        </thead>
        <tbody>
          {itemsHtml}
        </tbody>
      </table>

      <div class='grand-total-row'>
        <div class='grand-total-box'>
          <div class='gt-lbl'>
            <span class='en'>Grand Total</span>
            <span class='ar'>الإجمالي الكلي</span>
          </div>
          <div class='gt-val'>{grandTotalStr}</div>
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
