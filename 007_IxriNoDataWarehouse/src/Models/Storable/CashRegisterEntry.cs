/*
 * Holds a stored cash register entry: register id, voucher number, invoice hashcode, turnover
 * counter, payload, signature, timestamp and key. QrCode turns the stored Signature into a JPEG QR
 * image wrapped in an in-memory Image object, so it can be shown or printed.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
	using IxriNo.DataWarehouse.Models.Storable.Generator;
	using IxriNo.DataWarehouse.Controller;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Imaging;
	using QRCoder;
	using System;
	using Core.Storing;
	using Core.Storing.Attributes;

	[StorableClass(TableName = "cashregisterentries")]
	public class CashRegisterEntry : StorableBase
	{

		private string _cashRegisterId;
		private int _voucherNumber;
		private string _invoiceHashcode;
		private long _turnoverCounter;
		private string _payload;
		private string _signature;
		private DateTime _timestamp;
		private string _aesKey;





		[StorableProperty()]
		public string CashRegisterId
		{
			get { return _cashRegisterId; }
			set { SetPropertyField(ref _cashRegisterId, value); }
		}

		[StorableProperty()]
		public int VoucherNumber
		{
			get { return _voucherNumber; }
			set { SetPropertyField(ref _voucherNumber, value); }
		}

		[StorableProperty()]
		public string InvoiceHashcode
		{
			get { return _invoiceHashcode; }
			set { SetPropertyField(ref _invoiceHashcode, value); }
		}

		[StorableProperty()]
		public long TurnoverCounter
		{
			get { return _turnoverCounter; }
			set { SetPropertyField(ref _turnoverCounter, value); }
		}

		[StorableProperty()]
		public string Payload
		{
			get { return _payload; }
			set { SetPropertyField(ref _payload, value); }
		}

		[StorableProperty()]
		public string Signature
		{
			get { return _signature; }
			set { SetPropertyField(ref _signature, value); }
		}

		[StorableProperty()]
		public DateTime Timestamp
		{
			get { return _timestamp; }
			set { SetPropertyField(ref _timestamp, value); }
		}

		[StorableProperty()]
		public string AesKey
		{
			get { return _aesKey; }
			set { SetPropertyField(ref _aesKey, value); }
		}





		/// <summary>
		/// Converts Signature through CashRegisterController into the text to encode. It builds a
		/// QR code with the lowest error-correction level (L), renders 20 pixels per module and
		/// encodes the bitmap as JPEG. Any exception along the way is logged together with this
		/// entry, and the method then returns null, so callers must handle a missing image.
		/// </summary>
		public Image QrCode()
		{
			try
			{
				string url = CashRegisterController.GetQRCodeRepresentationFromJWSCompactRepresentation(Signature);
				QRCodeGenerator qgen = new QRCodeGenerator();
				QRCodeData data = qgen.CreateQrCode(url, QRCodeGenerator.ECCLevel.L);
				QRCode code = new QRCode(data);
				Bitmap image = code.GetGraphic(20);

				// ToArray copies the JPEG bytes out before the using block disposes the stream, so
				// the returned Image does not depend on the stream.
				using (MemoryStream memory = new MemoryStream())
				{
					image.Save(memory, ImageFormat.Jpeg);
					// The bytes are placed directly in File, which is why the Image is flagged as
					// loaded and as a temporary image.
					Image qrCode = new Image()
					{
						File = memory.ToArray(),
						IsLoaded = true,
						Filename = "qrcode.hardcodedfilename.jpg",
						RtfWidth = 2000,
						IsTempImage = true
					};

					return qrCode;
				}
			}
			catch (Exception ex)
			{
				ExceptionLog.Log(ex, this);
			}
			return null;
		}
	}
}
