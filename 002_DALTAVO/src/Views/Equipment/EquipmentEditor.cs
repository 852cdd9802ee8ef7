/*
 * Builds a form page for adding, editing, viewing or deleting one EquipmentModel, shown as a
 * single table section of cells bound to Item. The constructor sets Item, calls Init to build the
 * cells and toolbar, then fills the section. Tapping Model or Part runs ModelSelector, which opens
 * EquipmentModelPage. A picked model replaces Item and runs SetupView, which calls Init again and
 * re-adds the cells. Saving checks Item and, after the user confirms, raises OnSave; nothing here
 * closes the page, so that is left to OnSave and OnCancel subscribers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;

namespace DALTAVO.Views.Equipment
{
    public class EquipmentEditor : ContentPage, INotifyPropertyChanged
    {
        #region Property

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Mode passed to Init and SetupView. Only Add and Edit get a save button, and View and
        /// Delete leave the Model and Part cells without tap handlers.
        /// </summary>
        public enum Action
        {
            Add,
            Edit,
            View,
            Delete
        }

        /// <summary>
        /// Equipment category used to load models and to decide whether the Phone cell is shown,
        /// which happens only for "SIM". Empty means the user is asked for a category on the first
        /// model tap.
        /// </summary>
        private string _type;

        /// <summary>
        /// The one section in the table. SetupView clears and refills it, so the cells it shows
        /// always follow the current Item.
        /// </summary>
        private TableSection _section;

        private EquipmentModel _item;

        private ViewCell _modelCell;

        private ViewCell _partCell;

        private ViewCell _serialCell;

        private EntryCell _phoneCell;

        private EntryCell _qualityCell;

        /// <summary>
        /// Both events start with an empty handler, so raising them does not depend on anyone
        /// having subscribed.
        /// </summary>
        public event EventHandler<EquipmentModel> OnSave = (e, g) => { };
        public event EventHandler OnCancel = (e, g) => { };

        /// <summary>
        /// Replaced on each model pick. Bindings and the save parameter capture the instance
        /// present when Init ran, which is why SetupView reruns Init after a change.
        /// </summary>
        public EquipmentModel Item
        {
            get { return _item; }
            set
            {
                _item = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
            }
        }

        #endregion

        /// <summary>
        /// The Item is set before Init, because Init binds every cell to the Item present at that
        /// moment.
        /// </summary>
        public EquipmentEditor(EquipmentEditor.Action action, string type = null, EquipmentModel equipment = null)
        {
            // A null or empty type leaves _type empty, and ModelSelector then asks for a category.
            _type = string.Empty;
            _section = new TableSection();
            if (!string.IsNullOrEmpty(type))
            {
                _type = type;
            }

            // The page is its own binding context, though the cells bind straight to Item as their
            // source.
            this.BindingContext = this;

            this.Title = "เพิ่มอุปกรณ์";

            // A new entry gets placeholder Model and Part texts and a quantity of 1, which show in
            // the cells until a real model is picked.
            if (equipment == null)
            {
                this.Item = new EquipmentModel
                {
                    ModelName = "แตะเพื่อเลือก Model",
                    PartNo = "แตะเพื่อเลือก Part No",
                    Qty = 1
                };
            }
            else
            {
                this.Item = equipment;
            }

            Init(action);

            this.Content = new StackLayout
            {
                Children = {
                        new TableView {
                            Root = new TableRoot
                        {
                            _section
                        },Intent= TableIntent.Form
                    }
                },
                Padding = new Thickness(15)
            };

            // For a new entry only Model and Part are shown at first. The Serial, Phone and Quantity
            // cells appear only after a model is picked and SetupView runs. An existing entry shows
            // them straight away.
            if (equipment != null)
            {
                SetupView(action, this.Item);
            }
            else
            {
                _section.Add(_modelCell);
                _section.Add(_partCell);
            }
        }

        private async void ModelSelector(Action action)
        {
            // If EquipmentModelPage is already on the modal stack, this returns, so quick repeated
            // taps cannot open a second picker.
            if (Navigation.ModalStack.Select(x => x.GetType()).ToList().Contains(typeof(EquipmentModelPage))) return;
            if (string.IsNullOrEmpty(_type))
            {
                var t = await DisplayActionSheet("กรุณาเลือกประเภทที่ต้องการเพิ่ม", null, null, new[] { "ACCESSORY", "BASE", "BSS", "CONTACTLESS", "HUB", "EDC", "SCANNER", "SIGNPAD", "SIM" });
                // Dismissing the action sheet gives no choice, so nothing is opened and _type
                // stays empty for the next tap.
                if (string.IsNullOrEmpty(t)) return;
                this._type = t;
            }

            var page = new EquipmentModelPage(_type);
            // The chosen model comes from the picker with its quantity reset to 1. It becomes the
            // new Item, the picker is closed, and the form is rebuilt around it.
            page.OnItemSelected += async (s, e) =>
            {
                e.Qty = 1;
                this.Item = e;
                await Navigation.PopModalAsync();
                SetupView(action, this.Item);
            };
            await Navigation.PushModalAsync(page);
        }

        /// <summary>
        /// Creates new Model, Part and Serial label cells and Phone and Quantity entry cells, each
        /// bound to the current Item, and replaces the toolbar. It does not touch _section, so the
        /// caller must add the cells for them to appear.
        /// </summary>
        private void Init(Action action, EquipmentModel equipment = null)
        {
            var modelCell = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(13, 5),
                Children = {
                    new Label{ Text = "Model Name:", VerticalOptions=LayoutOptions.Center}
                }
            };
            var modelName = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            modelName.SetBinding(Label.TextProperty, new Binding("ModelName", source: Item));
            modelCell.Children.Add(modelName);

            _modelCell = new ViewCell
            {
                View = modelCell
            };

            // View and Delete get no tap handler, so the model cannot be changed in those modes.
            if (action != Action.View && action != Action.Delete)
            {
                _modelCell.Tapped += (s, e) => { ModelSelector(action); };
            }

            var partCell = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(13, 5),
                Children = {
                    new Label{ Text = "Part No:", VerticalOptions=LayoutOptions.Center},
                    new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand}
                }
            };
            var partNo = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            partNo.SetBinding(Label.TextProperty, new Binding("PartNo", source: Item));
            partCell.Children.Add(partNo);

            _partCell = new ViewCell
            {
                View = partCell
            };

            if (action != Action.View && action != Action.Delete)
            {
                _partCell.Tapped += (s, e) => { ModelSelector(action); };
            }

            var serialCell = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(13, 5),
                Children = {
                    new Label{ Text = "Serial No:", VerticalOptions=LayoutOptions.Center}
                }
            };
            var serialNo = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
            serialNo.SetBinding(Label.TextProperty, new Binding("SerialNo", source: Item));
            serialCell.Children.Add(serialNo);

            _serialCell = new ViewCell
            {
                View = serialCell
            };

            _phoneCell = new EntryCell { Label = "Phone No:", HorizontalTextAlignment = TextAlignment.End };
            // Phone and Quantity are editable entry cells with two-way text bindings to Item,
            // while Model, Part and Serial are read-only labels.
            _phoneCell.SetBinding(EntryCell.TextProperty, new Binding("PhoneNo", source: this.Item));

            _qualityCell = new EntryCell { Label = "Quantity:", Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center };
            _qualityCell.SetBinding(EntryCell.TextProperty, new Binding("Qty", source: this.Item));

            // The toolbar is cleared first because Init runs again on each model pick, and
            // otherwise save buttons would pile up.
            this.ToolbarItems.Clear();

            // The save button passes the current Item as its parameter, so after a pick it
            // validates the newly chosen model.
            if (action == Action.Add || action == Action.Edit)
                this.ToolbarItems.Add(new ToolbarItem
                {
                    Text = "บันทึก",
                    Command = SaveCommand,
                    CommandParameter = this.Item
                });
        }

        /// <summary>
        /// Rebuilds the section for the given item. Model and Part always appear, Serial only when
        /// the item IsSerial, Phone only when _type is "SIM", and Quantity always appears last.
        /// </summary>
        private void SetupView(Action action, EquipmentModel equipment)
        {
            // Init must run first so the cells added below are bound to the new item and not the
            // one they had before.
            Init(action, equipment);
            _section.Clear();
            _section.Add(_modelCell);
            _section.Add(_partCell);

            if (equipment.IsSerial)
            {
                _section.Add(_serialCell);
            }

            if (_type == "SIM")
            {
                _section.Add(_phoneCell);
            }

            _section.Add(_qualityCell);
        }

        /// <summary>
        /// A new Command is made on each read, which is fine because Init reads it once per build.
        /// </summary>
        private Command SaveCommand
        {
            get
            {
                // The checks run in order and stop at the first failing one, with an alert. First
                // there must be a chosen stock item, then a serial number for serialised items,
                // then a quantity above zero. For example, Qty 0 on a non-serial item with a stock
                // id shows the quantity alert and OnSave is not raised.
                return new Command(async t =>
                {

                    if (t == null) return;
                    var equipment = t as EquipmentModel;
                    if (equipment != null)
                    {
                        if (equipment.StockItemId == Guid.Empty)
                        {
                            await DisplayAlert("แจ้งเตือน", "กรุณาเลือกอุปกรณ์", "ตกลง");
                            return;
                        }
                        if (equipment.IsSerial && string.IsNullOrEmpty(equipment.SerialNo))
                        {
                            await DisplayAlert("แจ้งเตือน", "กรุณาระบุ Serial No", "ตกลง");
                            return;
                        }

                        if (equipment.Qty <= 0)
                        {
                            await DisplayAlert("แจ้งเตือน", "จำนวนต้องมากกว่า 0", "ตกลง");
                            return;
                        }
                        // OnSave is raised only if the user confirms. Cancelling the confirmation
                        // leaves the form as it is.
                        if (await DisplayAlert("ยืนยัน", "บันทึกข้อมูล", "ตกลง", "ยกเลิก"))
                        {
                            OnSave?.Invoke(this, equipment);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Asks for confirmation before raising OnCancel, and does nothing else.
        /// </summary>
        private Command CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (await DisplayAlert("ยืนยัน", "ยกเลิกโดยไม่บันทึกข้อมูล", "ตกลง", "ยกเลิก"))
                    {
                        OnCancel?.Invoke(this, new EventArgs());
                    }
                });
            }
        }
    }
}
