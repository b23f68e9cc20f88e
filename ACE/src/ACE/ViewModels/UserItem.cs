/*
 * Holds a user's profile as bindable properties, and every setter raises PropertyChanged with its
 * own name. Setting Name also derives FirstName. IconURL stores an absolute Uri and falls back to
 * a fixed default when the value is empty or malformed. Icon builds a BitmapImage lazily and
 * reuses it until IconURL changes. Reset clears every field.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ACE.ViewModels
{
	public class UserItem : INotifyPropertyChanged
	{
		/// <summary>
		/// Used whenever no image address is stored or the given one cannot be parsed.
		/// </summary>
		private static string _defaultImageUrl = @"http://cdn.example/default/user.png";
		private static Uri _defaultImageUri = new Uri(_defaultImageUrl, UriKind.Absolute);

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A null _imageUri means the default; _image caches the bitmap built by Icon and is
		/// dropped whenever the address changes.
		/// </summary>
		Uri _imageUri;
		BitmapImage _image = null;

		string _id;
        string _name;
        string _firstName;
        string _email;
		/// <summary>
		/// Initial status only; Reset sets it to null, not back to this text.
		/// </summary>
		string _status = "Newbie gamer";
		int _age;
		string _country;
		int _numPlayed;
		int _numRecommended;
		int _numReviewed;
		int _numBookmarked;

		public UserItem()
		{ }

		public string Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;

				// A null name also clears FirstName.
				if (Name == null)
				{
					FirstName = null;
					OnPropertyChanged("Name");
					return;
				}

				// FirstName is everything before the last space: "Ann Marie Lee" gives "Ann
				// Marie", and "Cher" gives "Cher". Its change notice fires before the one for
				// Name.
				int numChars = Name.LastIndexOf(' ');
				if (numChars == -1)
					FirstName = Name;
				else
					FirstName = Name.Substring(0, numChars);

				OnPropertyChanged("Name");
			}
		}

		public string FirstName
		{
			get { return _firstName; }
			set
			{
				_firstName = value;
				OnPropertyChanged("FirstName");
			}
		}

		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
				OnPropertyChanged("Email");
			}
		}

		public int Age
		{
			get
			{
				return _age;
			}
			set
			{
				_age = value;
				OnPropertyChanged("Age");
			}
		}

		public string Country
		{
			get
			{
				return _country;
			}
			set
			{
				_country = value;
				OnPropertyChanged("Country");
			}
		}

		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
				OnPropertyChanged("Status");
			}
		}

		public int NumPlayed
		{
			get
			{
				return _numPlayed;
			}
			set
			{
				_numPlayed = value;
				OnPropertyChanged("NumPlayed");
			}
		}

		public int NumRecommended
		{
			get
			{
				return _numRecommended;
			}
			set
			{
				_numRecommended = value;
				OnPropertyChanged("NumRecommended");
			}
		}

		public int NumReviewed
		{
			get
			{
				return _numReviewed;
			}
			set
			{
				_numReviewed = value;
				OnPropertyChanged("NumReviewed");
			}
		}

		public int NumBookmarked
		{
			get
			{
				return _numBookmarked;
			}
			set
			{
				_numBookmarked = value;
				OnPropertyChanged("NumBookmarked");
			}
		}

		public string IconURL
		{
			get
			{
				if (_imageUri != null)
				{
					return _imageUri.AbsoluteUri;
				}
				else
				{
					return _defaultImageUri.AbsoluteUri;
				}
			}
			set
			{
				// Null or empty becomes the default address. A malformed value falls into the
				// catch and also ends at the default, and both paths drop the cached bitmap.
				string absolutePath = (string.IsNullOrEmpty(value)) ? _defaultImageUrl : value;

				try
				{
					_imageUri = new Uri(absolutePath, UriKind.Absolute);
					_image = null;
				}
				catch (UriFormatException)
				{
					_imageUri = _defaultImageUri;
					_image = null;
				}

				// Both names are raised so bindings to either the address or the bitmap read the
				// new value.
				OnPropertyChanged("IconURL");
				OnPropertyChanged("Icon");
			}
		}

		public BitmapImage Icon
		{
			get
			{
				if(_image == null)
				{
					// Built on first read after a change, with the default used when no Uri is
					// stored.
					_image = new BitmapImage(_imageUri ?? _defaultImageUri);
				}
				return _image;
			}
		}

		public void Reset()
		{
			Id = null;
            Name = null;
            Email = null;
            Age = 0;
            Country = null;
            Status = null;
            NumBookmarked = 0;
            NumPlayed = 0;
            NumRecommended = 0;
            NumReviewed = 0;
            // Assigning "" raises the icon notices, and the following lines then clear the stored
            // Uri and bitmap; the getters still return the default.
            IconURL = "";
            _imageUri = null;
			_image = null;
		}

		private void OnPropertyChanged(string name)
		{
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // leaving a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
		}
	}
}
