/*
 * Sealed exception type whose three constructors pass their message and inner exception straight
 * to the matching Exception constructors.
 */
using System;

namespace alteLor.PhotoController{

	public sealed class PhotoControllerException : Exception{

		public PhotoControllerException():base(){}
		public PhotoControllerException(String message):base(message){}
		public PhotoControllerException(String message, Exception innerException):base(message, innerException){}
	}
}
