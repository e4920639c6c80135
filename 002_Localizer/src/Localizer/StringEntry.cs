/*
 * One grid row holding a resource key, its English text, its translation and a comment. Each
 * setter raises change notification through BaseModel.SetProperty, so bound cells refresh.
 */
using Evlavik.Utilities;

namespace Localizer {
	class StringEntry : BaseModel {
		string key;
		string englishValue;
		string msgValue;
		string comment;
		public string Key {
			get { return key; }
			set { SetProperty (ref key, value); }
		}
		public string EnglishValue {
			get { return englishValue; }
			set { SetProperty (ref englishValue, value); }
		}
		public string MsgValue {
			get { return msgValue; }
			set { SetProperty (ref msgValue, value); }
		}
		public string Comment {
			get { return comment; }
			set { SetProperty (ref comment, value); }
		}
	}
}
