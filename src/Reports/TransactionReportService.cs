/*
 * Builds a complete bilingual receipt page for one payment transaction and returns it as an HTML
 * string. Store details come from app Preferences, and the optional logo comes from a file path
 * saved there. Both are read fresh on every call, so a settings change shows on the next receipt.
 * Transaction and store text is HTML-encoded before it enters the markup, while the logo is
 * embedded as a base64 data URI. Nothing is written to disk; the caller decides how to show, print
 * or save the returned text.
 */
using System.Net;
using Melvador.Models;
using Microsoft.Maui.Storage;

namespace Melvador.Reports
{
	/// <summary>
	/// Implements ITransactionReport with a single method and keeps no fields, so one instance can
	/// serve any number of calls.
	/// </summary>
	public class TransactionReportService : ITransactionReport
	{

		/// <summary>
		/// Reads Amount, TxnNo, TxnDate, Method, FullName and Type from txn. txn must not be null,
		/// because Amount is read first and would throw. Null strings among those fields render as
		/// empty text, since HtmlEncode passes null through and interpolation prints null as
		/// nothing.
		/// </summary>
		public string GenerateHtml(TransactionList txn)
		{
			// The amount is taken as it is, with no adjustment, so the same figure appears in the
			// summary card, the table row and the amount box.
			double netAmount = txn.Amount;
			// N2 formats with two decimals and the current culture's group separator. For example,
			// 1234.5 becomes 1,234.50 under an English culture. Formatting once here keeps all
			// three printed copies identical.
			string amount = netAmount.ToString("N2");
			// Each store setting defaults to an empty string when it was never saved, so its row
			// still prints with its label and a blank value. Encoding keeps characters such as <
			// or & in a store name from breaking the markup.
			string CompanyName = WebUtility.HtmlEncode(Preferences.Get("CompanyName", ""));
			// Preferences keys are matched exactly, so this key must stay as written to find the
			// stored registration number.
			string CompanyNumRegester = WebUtility.HtmlEncode(Preferences.Get("NumRegester", ""));
			// The address sits in a single card row. Line breaks stored in it are not turned into
			// <br/>, so the page collapses them to spaces.
			string CompanyAddress = WebUtility.HtmlEncode(Preferences.Get("CompanyAddress", ""));
			// The phone is encoded like the other settings, since nothing here checks what the
			// stored text contains.
			string CompanyPhone = WebUtility.HtmlEncode(Preferences.Get("CompanyPhone", ""));

			// قراءة مسار الصورة من الإعدادات
			string logoPath = Preferences.Get("CompanyLogoPath", null);
			// Stays empty unless the logo file exists, and that emptiness decides the placeholder
			// choice in the header further down.
			string logoBase64 = string.Empty;

			// File.Exists returns false for a null or empty path as well as for a missing file. An
			// unset CompanyLogoPath therefore falls through to the text placeholder instead of
			// throwing.
			if (File.Exists(logoPath))
			{
				// The whole file is read into memory on each call. Read errors are not caught here
				// and propagate to the caller of GenerateHtml.
				byte[] imageBytes = File.ReadAllBytes(logoPath);
				// Base64 turns every 3 bytes into 4 characters, so a 300 KB logo adds about 400 KB
				// to each page. Its text uses only letters, digits, +, / and =, so it can sit
				// inside the single-quoted src attribute with no further escaping.
				logoBase64 = Convert.ToBase64String(imageBytes);
			}

			// Embedding the image inline lets the page show the logo wherever the returned string
			// is rendered, with no access to the original file. An empty logoSrc makes the header
			// print the MELVADOR placeholder with its E badge instead of an img tag.
			string logoSrc = !string.IsNullOrEmpty(logoBase64)
				? $"data:image/png;base64,{logoBase64}"
				: string.Empty;

			// This is an interpolated verbatim string: every literal CSS brace is doubled as {{ }}
			// so it is not read as a placeholder, and attributes use single quotes because a
			// double quote would end the string. Transaction and store text is HTML-encoded as it
			// is inserted. The page is right-to-left Arabic, but the title block,
			// meta row, numbers and amount box force ltr so English labels and figures read in the
			// normal order. The print rules remove the card styling and use an A4 page with no
			// margins.
			string html = $@"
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
      max-width: 620px;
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

    /* ── Grid for 3 cards ── */
    .info-grid {{
      display: grid;
      grid-template-columns: 1fr 1fr 1fr;
      gap: 14px;
      margin-bottom: 26px;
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
    .info-row .gt-lbl {{ color: var(--ink-muted); }}
    .info-row .val, .info-row .val-text {{ font-weight: 600; }}

    /* ══ Section label ══ */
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

    /* ── Table ── */
    table.items {{
      width: 100%; border-collapse: collapse;
      font-size: 12.5px; margin-bottom: 20px;
    }}
    table.items thead th {{
      padding: 10px 12px; font-weight: 700; font-size: 11px;
      letter-spacing: .04em; color: var(--ink); background: #fff;
      border-top: 2px solid var(--border-dark);
      border-bottom: 2px solid var(--border-dark);
    }}
    table.items tbody tr {{ border-bottom: 1px solid var(--border); }}
    table.items tbody tr:last-child {{ border-bottom: 2px solid var(--border-dark); }}
    table.items td {{
      padding: 10px 12px; vertical-align: middle; background: #fff;
    }}
    table.items td.num {{
      text-align: left; direction: ltr;
      font-family: var(--mono); font-weight: 600;
    }}
    table.items td.total-cell {{ font-weight: 700; font-size: 14px; }}

    /* ── Amount highlight ── */
    .amount-row {{
      display: flex; justify-content: flex-end; margin-bottom: 26px;
    }}
    .amount-box {{
      display: flex; align-items: center; gap: 32px;
      border: 1px solid var(--border); border-radius: var(--radius);
      padding: 12px 20px; background: #fff; direction: ltr;
    }}
    .amount-box .a-lbl .en {{
      font-size: 11px; font-weight: 700;
      letter-spacing: .06em; text-transform: uppercase; color: var(--ink-muted);
    }}
    .amount-box .a-lbl .ar {{
      font-size: 10px; color: var(--ink-light); direction: rtl; display: block;
    }}
    .amount-box .a-val {{
      font-family: var(--mono); font-size: 22px;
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
    }}
  </style>
</head>

<body>
  <div class='sheet'>

    <!-- HEADER -->
    <div class='header-band'>
      <div class='logo-box'>
        {(string.IsNullOrEmpty(logoSrc)
				? @"<div class='logo-placeholder'>
                  <div class='dot'>E</div>
                  <div class='brand'>MELVADOR</div>
               </div>"
				: $"<img src='{logoSrc}' alt='Company Logo'/>")}
      </div>
      <div style='display:flex; flex-direction:column; align-items:flex-end; gap:10px; direction:ltr;'>
        <div class='header-title-block'>
          <div class='doc-label'>Official Document · وثيقة رسمية</div>
          <div class='doc-title-en'>RECEIPT</div>
          <div class='doc-title-ar'>إيصال دفع / سند قبض</div>
        </div>
      </div>
    </div>

    <!-- META ROW -->
    <div class='meta-row'>
      <div class='meta-item'>
        <div class='meta-label'>
          <span>Txn No</span><br/><span>رقم العملية</span>
        </div>
        <div class='meta-value'>{WebUtility.HtmlEncode(txn.TxnNo)}</div>
      </div>
      <div class='meta-item'>
        <div class='meta-label'>
          <span>Date</span><br/><span>التاريخ</span>
        </div>
        <div class='meta-value'>{txn.TxnDate:yyyy-MM-dd}</div>
      </div>
      <div class='meta-item'>
        <div class='meta-label'>
          <span>Method</span><br/><span>طريقة الدفع</span>
        </div>
        <div class='meta-value' style='font-family:var(--font);'>{WebUtility.HtmlEncode(txn.Method)}</div>
      </div>
    </div>

    <!-- BODY -->
    <div class='body'>

      <div class='info-grid'>

        <!-- Store Info -->
        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Store Info</span>
            <span class='title-ar'>معلومات المحل</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Store Name</span><br/><span>اسم المحل</span>
            </div>
            <span class='val-text'>{CompanyName}</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Registration No</span><br/><span>رقم التسجيل</span>
            </div>
            <span class='val-text'>{CompanyNumRegester}</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Address</span><br/><span>العنوان</span>
            </div>
            <span class='val-text'>{CompanyAddress}</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Phone</span><br/><span>الهاتف</span>
            </div>
            <span class='val-text'>{CompanyPhone}</span>
          </div>
        </div>

        <!-- Transaction Info -->
        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Transaction Info</span>
            <span class='title-ar'>معلومات العملية</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Txn No</span><br/><span>رقم العملية</span>
            </div>
            <span class='val'>{WebUtility.HtmlEncode(txn.TxnNo)}</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Client</span><br/><span>العميل</span>
            </div>
            <span class='val-text'>{WebUtility.HtmlEncode(txn.FullName)}</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Date</span><br/><span>التاريخ</span>
            </div>
            <span class='val'>{txn.TxnDate:yyyy-MM-dd}</span>
          </div>
        </div>

        <!-- Financial Summary -->
        <div class='info-card'>
          <div class='info-card-header'>
            <span class='title-en'>Financial Summary</span>
            <span class='title-ar'>الملخص المالي</span>
          </div>
          <div class='info-row'>
            <div class='gt-lbl'>
              <span>Amount Paid</span><br/><span>المبلغ المدفوع</span>
            </div>
            <span class='val'>{amount}</span>
          </div>
        </div>

      </div>

      <div class='section-label'>
        <span class='en'>Payment Details</span>
        <span class='ar'>تفاصيل الدفع</span>
      </div>

      <table class='items'>
        <thead>
          <tr>
            <th style='text-align:right;'>Description <span class='th-ar'>الوصف</span></th>
            <th class='num' style='text-align:left;'>Amount <span class='th-ar'>المبلغ</span></th>
          </tr>
        </thead>
        <tbody>
          <tr>
            <td>{WebUtility.HtmlEncode(txn.Type)}</td>
            <td class='num total-cell'>{amount}</td>
          </tr>
        </tbody>
      </table>

      <div class='amount-row'>
        <div class='amount-box'>
          <div class='a-lbl'>
            <span class='en'>Amount Paid</span>
            <span class='ar'>المبلغ المدفوع</span>
          </div>
          <div class='a-val'>{amount}</div>
        </div>
      </div>

    </div>

    <!-- FOOTER -->
    <div class='footer'>
      <div class='note'>
        <div>Thank you for your payment — شكراً على دفعتكم</div>        
      </div>      
    </div>

  </div>
</body>
</html>";

			// The page holds, in order: a header with the logo or placeholder and the RECEIPT
			// title, a meta row with number, date and method, and three cards for store,
			// transaction and amount. These are followed by a one-row payment table that uses
			// txn.Type as its description, an amount box and a thank-you footer. TxnDate prints as
			// yyyy-MM-dd in two places without encoding. The fonts load from Google Fonts over the
			// network; when they can't load, the CSS falls back to generic sans-serif and
			// monospace.
			return html;
		}

	}
}
