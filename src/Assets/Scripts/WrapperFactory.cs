/*
 * Parameterless delegate type for methods that return a LitJson IJsonWrapper.
 */
using LitJson;
public delegate IJsonWrapper WrapperFactory();
