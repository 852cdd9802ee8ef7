/*
 * Builds input views for extra job fields from a type name and later reads them back as strings.
 * GetFieldViews returns an optional label plus one or two controls, each tagged with the field
 * name in AutomationId. GetAdditionalFieldValue finds those controls again by that id and turns
 * their content into text, with dates and times written as tick counts. Both methods accept only
 * the six type names in Available, compared after upper-casing and trimming, and throw on any
 * other. The caller must keep the views from the first call and pass them to the second, with a
 * model whose FieldName and DataType match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTAVO.Extensions;
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;

namespace DALTAVO.Helper.UI
{
    using View = Xamarin.Forms.View;

    public class AdditionalFieldHelper : ContentPage
    {
        /// <summary>
        /// Field type names that both methods accept, written in upper case.
        /// </summary>
        readonly List<string> Available = new List<string> { "TEXT", "NUMBER", "DATE", "TIME", "DATETIME", "QRCODE" };

        /// <summary>
        /// fieldLen limits length only for TEXT and QRCODE, and the two Qr parameters are used only
        /// by QRCODE. isRequired only adds a red asterisk to the label and does not enforce a
        /// value.
        /// </summary>
        public IList<View> GetFieldViews(string fieldName, string fieldType, string labelText, object value, string placeholder = null, int? fieldLen = null, string QrExpression = null, int? QrExpressionPosition = null, bool? isRequired = null)
        {
            IList<View> l = new List<View>();
            if (Available.Contains(fieldType.ToUpper().Trim()))
            {
                // With a null labelText no label is added, so the list holds only the input
                // controls.
                if(labelText != null)
                {
                    FormattedString fs = new FormattedString();
                    fs.Spans.Add(new Span
                        {
                            Text = labelText
                        });
                    // isRequired is nullable, so only an explicit true adds the asterisk.
                    if (isRequired == true)
                    {
                        fs.Spans.Add(new Span
                        {
                            TextColor = Color.Red,
                            Text = "*"
                        });
                    }
                    Label label = new Label
                        {
                            FormattedText = fs
                        };
                    l.Add(label);
                }
                if (fieldType.ToUpper().Trim() == "TEXT")
                {
                    // The reader later finds this control by AutomationId and casts it to Editor,
                    // so the control type and the id must stay as they are.
                    Editor entry = new Editor
                    {
                        AutomationId = fieldName,
                    };
                    // Zero or a negative length leaves MaxLength unset.
                    if (fieldLen != null && fieldLen > 0)
                    {
                        entry.MaxLength = fieldLen.Value;
                    }
                    if (value != null)
                    {
                        entry.Text = value.ToString();
                    }
                    l.Add(entry);
                }
                else if (fieldType.ToUpper().Trim() == "QRCODE")
                {
                    // The pattern and match index are stored on the control, so the focus handler
                    // reads them from the entry when a scan completes.
                    var entry = new BarcodeEntryEditor
                        {
                            AutomationId = fieldName,
                            HeightRequest = 60,
                            RegexPattern = QrExpression,
                            RegexMatchPosition = QrExpressionPosition,
                        };
                    if (fieldLen != null && fieldLen > 0)
                    {
                        entry.MaxLength = fieldLen.Value;
                    }
                    // Focusing the field starts a scan instead of typing. A non-null result
                    // replaces the text, a null result leaves the text as it was, and focus is
                    // released in both cases.
                    entry.Focused += async (s, e) =>
                    {
						var barcodeService = new Services.BarcodeService();
						var result = await barcodeService.Scan(true);
						if(result != null)
						{
                            // With no pattern, the whole scanned text is kept. With a pattern but
                            // no match at the match index, the raw scan is kept too.
                            if(!string.IsNullOrWhiteSpace(entry.RegexPattern))
                            {
                                var regex = new System.Text.RegularExpressions.Regex(entry.RegexPattern);
                                var matches = regex.Matches(result);
                                // The count check keeps the index in range. With two matches, an
                                // index of 1 passes, while an index of 2 fails and the raw scan is
                                // kept.
                                if(matches.Count > (entry.RegexMatchPosition ?? 0))
                                {
                                    // The match index picks one of several matches. For example,
                                    // with pattern "\d+" on "AB12CD34", index 1 gives "34".
                                    if(entry.RegexMatchPosition != null)
                                    {
                                        result = matches[entry.RegexMatchPosition ?? 0]?.Value;
                                    }else
                                    {
                                        result = matches[0]?.Value;
                                    }
                                }
                            }
						    entry.Text = result;
						}
						entry.Unfocus();
					};
                    if (value != null)
                    {
                        entry.Text = value.ToString();
                    }
                    l.Add(entry);
                }
                else if (fieldType.ToUpper().Trim() == "NUMBER")
                {
                    // The numeric keyboard only limits input on screen. The reader still calls
                    // Convert.ToInt32, which throws on text that is not an integer; empty text
                    // reads as no value.
                    Entry entry = new Entry()
                    {
                        AutomationId = fieldName,
                        Keyboard = Keyboard.Numeric
                    };
                    if (value != null)
                    {
                        entry.Text = value.ToString();
                    }
                    l.Add(entry);
                }
                else if (fieldType.ToUpper().Trim() == "DATE")
                {
                    DatePicker datePicker = new DatePicker()
                    {
                        AutomationId = fieldName,
                    };
                    if (value != null)
                    {
                        datePicker.Date = new DateTime(Convert.ToInt64(value));
                    }
                    l.Add(datePicker);
                }
                else if (fieldType.ToUpper().Trim() == "TIME")
                {
                    TimePicker timePicker = new TimePicker()
                    {
                        AutomationId = fieldName,
                    };
                    if (value != null)
                    {
                        // The value must convert to an Int64 tick count. For example, 36000000000
                        // ticks gives 1 hour.
                        timePicker.Time = TimeSpan.FromTicks(Convert.ToInt64(value));
                    }
                    l.Add(timePicker);
                }
                else if (fieldType.ToUpper().Trim() == "DATETIME")
                {
                    // DATETIME needs two controls, so their ids get _DATE and _TIME suffixes,
                    // which the reader looks for.
                    DatePicker datePicker = new DatePicker()
                    {
                        AutomationId = fieldName + "_DATE",
                    };
                    TimePicker timePicker = new TimePicker()
                    {
                        AutomationId = fieldName + "_TIME",
                    };
                    if (value != null)
                    {
                        // One tick value feeds both pickers: the date picker takes the whole value
                        // and the time picker takes its time of day.
                        DateTime dt = new DateTime(Convert.ToInt64(value));
                        datePicker.Date = dt;
                        timePicker.Time = dt.TimeOfDay;
                    }
                    l.Add(datePicker);
                    l.Add(timePicker);
                }
                else throw new Exception();
                return l;
            }
            throw new Exception("field type is not support");
        }

        /// <summary>
        /// Each control is taken as the first view whose AutomationId equals the model's field
        /// name. If none is found, or that view has another type, the as-cast gives null and
        /// reading it throws.
        /// </summary>
        public string GetAdditionalFieldValue(IList<View> LayoutChild, AdditionalFieldModel model)
        {
            if (Available.Contains(model.DataType.ToUpper().Trim()))
            {
                if (model.DataType.ToUpper().Trim() == "TEXT" || model.DataType.ToUpper().Trim() == "QRCODE")
                {
                    var input = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName).FirstOrDefault() as Editor;
                    var result = input.Text;
                    if (result != null)
                    {
                        // A length limit applies only when it is above zero, and the maximum is
                        // checked first. With MaxLength 10 and MinLength 3, 12 characters fails
                        // with (12/10) and 2 characters fails with (2/3).
                        if(model.MaxLength > 0 && result.Length > model.MaxLength)
                        {
                            throw new Exception($"{model.LabelName}ไม่เกิน {model.MaxLength} ตัวอักษร({result.Length}/{model.MaxLength})");
                        }else if(model.MinLength > 0 && result.Length < model.MinLength)
                        {
                            throw new Exception($"{model.LabelName}มากกว่า {model.MinLength} ตัวอักษร({result.Length}/{model.MinLength})");
                        }
						return result;
                    }
                }
                else if (model.DataType.ToUpper().Trim() == "NUMBER")
                {
                    var input = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName).FirstOrDefault() as Entry;
                    var result = input.Text;
                    if (!string.IsNullOrEmpty(result))
                    {
                        // The text is parsed and formatted again, so "007" is returned as "7".
                        return Convert.ToInt32(result).ToString();
                    }
                    
                }
                else if (model.DataType.ToUpper().Trim() == "DATE")
                {
                    var input = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName).FirstOrDefault() as DatePicker;
                    var result = input.Date;
                    // Dates are returned as DateTime ticks, the same form GetFieldViews reads in.
                    return result.Ticks.ToString();
                }
                else if (model.DataType.ToUpper().Trim() == "TIME")
                {
                    var input = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName).FirstOrDefault() as TimePicker;
                    var result = input.Time;
                    return result.Ticks.ToString();
                }
                else if (model.DataType.ToUpper().Trim() == "DATETIME")
                {
                    var inputDate = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName + "_DATE").FirstOrDefault() as DatePicker;
                    var inputTime = LayoutChild.AsEnumerable().Where(x => x.AutomationId == model.FieldName + "_TIME").FirstOrDefault() as TimePicker;
                    // The sum adds the time span's ticks to the date's ticks, so for example 1
                    // hour adds 36000000000.
                    var result = inputDate.Date + inputTime.Time;
                    return result.Ticks.ToString();
                }
                // Reached by TEXT, QRCODE and NUMBER when the input Text is null, and by an empty
                // NUMBER.
                return default(string);
            }
            throw new Exception("field type is not support");
        }
    }
}
