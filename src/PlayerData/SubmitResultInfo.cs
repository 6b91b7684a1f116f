using System;

public class SubmitResultInfo
{
}
